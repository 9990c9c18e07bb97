/*
 * Drives a three-stage Spine stone, where charge 2, 1 and 0 show stage 1, 2 and 3 idle. Losing a
 * charge plays the matching hit animation with particles, and destruction plays the last hit
 * before deferring the inherited destroy.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementStoneView : ElementViewAbstract {
    [SerializeField] SkeletonGraphic skeletonGraphic;
    [SerializeField] private ParticleSystem psStoneDestroy;

    public override void init(ElementData elementData) {
        base.init(elementData);
        
        if (skeletonGraphic != null) {
            // Any charge other than 0, 1 or 2 leaves the skeleton on its current animation.
            if (elementData.charge == 2) {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 1 idle", false);
            } else if (elementData.charge == 1) {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 2 idle", false);
            } else if (elementData.charge == 0) {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 3 idle", false);
            }
        }
    }

    public override void onChanged(ElementData elementData) {
        // Both the skeleton and the particles are required, and neither plays if one is missing.
        // Charge 1 means the stone dropped from 2, so it plays the stage 1 hit.
        if (skeletonGraphic != null && psStoneDestroy != null) {
            if (elementData.charge == 1) {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 1 hit", false);
                psStoneDestroy.Play();
            } else if (elementData.charge == 0) {
                skeletonGraphic.AnimationState.SetAnimation(0, "stage 2 hit", false);
                psStoneDestroy.Play();
            } 
        }
        base.onChanged(elementData);
    }

    public override void startDestroying() {

        if (skeletonGraphic != null && psStoneDestroy != null) {
            skeletonGraphic.AnimationState.SetAnimation(0, "stage 3 hit", false);
            psStoneDestroy.Play();
        }

        // The inherited destroy runs 0.1 s later through Invoke, which finds the private Destroy
        // method by name, so the stage 3 hit has started first.
        Invoke("Destroy", 0.1f);
    }

    private void Destroy() {
        base.startDestroying();
    }
}
