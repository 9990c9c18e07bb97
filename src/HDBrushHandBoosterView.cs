/*
 * Brush booster animation: it moves the Spine skeleton to the entry position, clears its tracks
 * and plays the brush animation once at normal speed, calling OnComplete when that animation
 * completes.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using Spine.Unity;
using Spine;

public sealed class HDBrushHandBoosterView : BoosterAnimationViewAbstract
{
    private const string BOOSTER_FX = "Paint_Brush_Animation";

    public HDBrushHandBoosterView() : base(BoosterType.BRUSH) { }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnter(Vector3 localPosition)
    {
        base.OnEnter(localPosition);

        skeletonGraphic.transform.localPosition = localPosition;

        skeletonGraphic.AnimationState.ClearTracks();
        skeletonGraphic.timeScale = 1f;
        TrackEntry trackEntry1 = skeletonGraphic.AnimationState.SetAnimation(0, BOOSTER_FX, false);
        trackEntry1.Complete += delegate (TrackEntry a)
        {
            OnComplete();
        };

        // OnExit is called at once, not after the animation; only OnComplete waits for the track
        // to finish.
        OnExit();
    }
}
