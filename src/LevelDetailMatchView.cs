/*
 * Match-level variant of the level detail popup whose cancel rolls the level back through the
 * injected model.
 */
using UnityEngine;
using strange.extensions.context.api;
using DG.Tweening;

public class LevelDetailMatchView : LevelDetailView
{
    [Inject]
    public ModelInterface modelInterface { get; set; }

    [SerializeField]
    private GameObject LifeReduction;

    public override void OnCancel()
    {
        // Shows loading first, then cancels with RollbackLevel as the callback.
        LoadingView.SetVisible(true);
        OnCancel(RollbackLevel);
    }

    public void RollbackLevel()
    {
        modelInterface.rollbackLevel();
    }

    public void SetInfiniteLife(bool value = true)
    {
        LifeReduction?.SetActive(!value);
    }
}
