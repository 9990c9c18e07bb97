/*
 * Geyser element view that maps each charge to a hit animation followed by a looping idle, plus
 * particle bursts. Charge 2 plays 3 Hit, charge 1 plays 1 Hit and charge 0 plays 2 Hit, and only
 * charge 0 starts the smoke and a looping fade on track 2.
 */
using DG.Tweening;
using UnityEngine;
using Spine;
using Spine.Unity;

public sealed class ElementGeyserView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    private ParticleSystem psFewer;
    [SerializeField]
    private ParticleSystem psMore;
    [SerializeField]
    private ParticleSystem psSmoke;
    
    public override void onChanged(ElementData elementData)
    {
        ResetView(elementData);
        
        base.onChanged(elementData);
    }

    private void ResetView(ElementData elementData)
    {
        if (elementData.charge == 2)
        {
            // After 0.75 seconds it plays the larger burst and clears track 2, removing a fade
            // left from an earlier charge 0.
            DOTween.Sequence()
                .SetDelay(0.75F)
                .AppendCallback(() =>
                {
                    psMore.Play();
                    skeletonGraphic.AnimationState.ClearTrack(2);
                });

            psSmoke.Stop();
            
            skeletonGraphic.AnimationState.SetAnimation(0, "3 Hit", false)
                .Complete += delegate(TrackEntry a)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "1 Idle", true);
                };
        }
        else if (elementData.charge == 1)
        {
            psFewer.Play();
            
            psSmoke.Stop();

            skeletonGraphic.AnimationState.SetAnimation(0, "1 Hit", false)
                .Complete += delegate(TrackEntry a)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "2 Idle", true);
                };
        }
        else if (elementData.charge == 0)
        {
            psMore.Play();
            psSmoke.Play();

            skeletonGraphic.AnimationState.SetAnimation(0, "2 Hit", false)
                .Complete += delegate(TrackEntry a)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "3 Idle", true);
                    // The fade runs on its own track so it loops alongside the idle on track 0.
                    skeletonGraphic.AnimationState.SetAnimation(2, "3 Fade", true);
                };
        }
    }
}
