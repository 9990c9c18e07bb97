/*
 * Fruit plate view that fills its content with six fruits in fixed slots and releases one per
 * collection, shaking the backdrop each time. The plate is removed from the grid after its last
 * fruit leaves, and every call reports the element action as complete.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public sealed class ElementFruitPlateView : ElementViewAbstract
{
    [SerializeField]
    private GameObject fruitPrefab;
    [SerializeField]
    private GameObject content;
    [SerializeField]
    private GameObject backdrop;

    private List<GameObject> fruitList = new List<GameObject>(6);
    /// <summary>
    /// Two rows of three: top at y 50 and bottom at y -40, with x at 0, -65 and 65.
    /// </summary>
    private List<Vector3> fruitPositionList = new List<Vector3>(6) { new Vector3(0, 50), new Vector3(-65, 50), new Vector3(65, 50), new Vector3(0, -40), new Vector3(-65, -40), new Vector3(65, -40) };
    private const float xFlowerPos = 65F;
    private const float yFlowerTOPPos = 50F;
    private const float yFlowerBOTPos = -40F;
    private float backdropStartingLocalPositionX;

    public override void init(ElementData elementData) {
        base.init(elementData);

        if (content != null)
        {
            for (int i = 0; i < 6; i++)
            {
                var obj = Instantiate(fruitPrefab, content.transform);
                if (obj != null)
                {
                    obj.transform.localPosition = fruitPositionList[i];
                    fruitList.Add(obj);
                }
            }

            // Sorting with a coin-flip comparer reorders which fruit leaves first; positions were
            // already set, so the slots stay fixed.
            fruitList.Sort((x, y) => Random.Range(0, 100) < 50 ? -1 : 1);
        }

        backdropStartingLocalPositionX = backdrop.transform.localPosition.x;
    }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        // Shakes the backdrop 2 units left, right, left and back, four 0.06 second steps for 0.24
        // seconds in all.
        DOTween.Sequence()
            .Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX - 2F, 0.06F))
            .Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX + 2F, 0.06F))
            .Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX - 2F, 0.06F))
            .Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX, 0.06F));

        GameObject fruit = fruitList.Count > 0 ? fruitList[0] : null;

        // A missing goal leaves the fruit in place, but the action is still reported complete
        // below.
        if (fruit != null && goalView != null)
        {
            fruitList.RemoveAt(0);
            StartCoroutine(FlyToObjectAfterBeingCollected(fruit, goalView, goalData, BezierType.CUBIC, 0F,
                () => { Destroy(fruit); }));

            if (fruitList.Count == 0)
                gridView.DeleteElement(this);
        }
        
        gridView.SetElementActionComplete(Token);
    }
}
