/*
 * Removes a surprise box with an animation. It marks the grid action complete at once, then plays
 * the hit animation and particles in a coroutine, and only after that deletes the view from the
 * grid.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public sealed class ElementSurpriseBoxView : ElementViewAbstract {
    [SerializeField] SkeletonGraphic skeletonGraphic;
    [SerializeField] private ParticleSystem psSurpriseBoxDestroy;

    /// <summary>
    /// The action is reported complete before the animation starts, and the call always returns
    /// true.
    /// </summary>
    public override bool Remove() {
        gridView.SetElementActionComplete(Token);
        StartCoroutine(CoroutineDestruction());
        return true;
    }

    private IEnumerator CoroutineDestruction() {
        var track = skeletonGraphic?.AnimationState.SetAnimation(0, "hit", loop: false);
        if (track != null) {
            // It waits until 70% of the hit clip has played, so a 1 s clip gives 0.7 s. With no
            // skeleton, this wait is skipped.
            var delay = track.Animation.Duration * 0.7f;
            yield return new WaitUntil(() => track.trackTime > delay);
        }

        if (psSurpriseBoxDestroy != null) {
            psSurpriseBoxDestroy.Play();
            yield return new WaitWhile(() => psSurpriseBoxDestroy.isPlaying);
        }

        // The track is cleared before the grid deletes the view.
        skeletonGraphic?.AnimationState.SetEmptyAnimations(0f);

        gridView.DeleteElement(this);
    }
}
