/*
 * Serialized store for goal view prefabs and basket fill sprites. GetBasketFillSprites returns an
 * empty array rather than null when no sprites are assigned.
 */
using UnityEngine;

public class GoalListView : strange.extensions.mediation.impl.View
{
    private const int GOAL_COUNT = 4;

    [SerializeField] private GameObject goalViewPrefab;
    [SerializeField] private GameObject goalViewSignPrefab;
    [SerializeField] private Sprite[] goalViewFillSprites;

    public GameObject GetBasketPrefab()
    {
        return goalViewPrefab;
    }

    public Sprite[] GetBasketFillSprites()
    {
        return goalViewFillSprites ?? new Sprite[0];
    }

    public GameObject GetSignPrefab()
    {
        return goalViewSignPrefab;
    }
}
