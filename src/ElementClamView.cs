/*
 * Clam element view that opens on charge 0 and, on a change from 0 to 1, sets the second hit
 * animation frozen for half a second before letting it run.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementClamView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    /// <summary>
    /// -1 means no charge seen yet, so a first charge of 1 does not trigger the closing step.
    /// </summary>
    private int lastCharge = -1;
    
    public override void init(ElementData elementData) {
        base.init(elementData);

        ResetView(elementData);
    }

    public override void onChanged(ElementData elementData) {
        
        ResetView(elementData);

        base.onChanged(elementData);
    }

    private void ResetView(ElementData elementData)
    {
        if (elementData.charge == 0)
        {
            // A zero-delay Invoke still runs AnimateOpen on a later frame, not during this call.
            Invoke("AnimateOpen", 0F);
        } else if (elementData.charge == 1 && lastCharge == 0)
        {
            if (skeletonGraphic != null)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "hit 2", false);
                skeletonGraphic.AnimationState.TimeScale = 0F;
            }

            Invoke("AnimateClose", 0.5F);
        }

        lastCharge = elementData.charge;
    }

    private void AnimateOpen()
    {
        if (skeletonGraphic != null) skeletonGraphic.AnimationState.SetAnimation(0, "hit 1", false);
    }

    private void AnimateClose()
    {
        if (skeletonGraphic != null) skeletonGraphic.AnimationState.TimeScale = 1F;
    }
}
