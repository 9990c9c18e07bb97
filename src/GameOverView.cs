/*
 * Game-over popup: retry only hides it, while cancel rolls the level back in the model before the
 * base cancel runs.
 */
using DG.Tweening;
using UnityEngine;
public class GameOverView : PopupView
{
    [Inject]
    public ModelInterface modelInterface { get; set; }
    public void OnRetry() {
        Hide(null);
    }
    public override void OnCancel(TweenCallback callback)
    {
        modelInterface.rollbackLevel();
        base.OnCancel(callback);
    }

}
