/*
 * Flower element view that animates opening and closing by comparing each new charge with the last
 * one it saw, and enlarges itself to 1.2 times on init.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementChargingFlowerView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    /// <summary>
    /// Starts at int.MaxValue so the first SetCharge counts as a decrease: an initial charge of 1
    /// or 0 plays its open animation, while 2 plays nothing.
    /// </summary>
    private int charge = int.MaxValue;
    private Vector3 myScale2 = new Vector3(1.2F, 1.2F, 1F);
    
    public override void init(ElementData elementData)
    {
        base.init(elementData);
        
        SetCharge(elementData.charge);
        this.transform.localScale = myScale2;
    }

    public override void onChanged(ElementData elementData)
    {
        SetCharge(elementData.charge);
        
        base.onChanged(elementData);
    }

    private void SetCharge(int newCharge)
    {
        if (skeletonGraphic != null)
        {
            // Example: 2 to 1 plays Open 1 and 1 to 0 plays Open 2; 0 to 1 plays Close 2 and 1 to
            // 2 plays Close 1. An equal charge plays nothing.
            if (this.charge > newCharge)
            {
                if (newCharge == 1)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Open 1", false);
                }
                else if (newCharge == 0)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Open 2", false);
                }
            }
            else if (this.charge < newCharge)
            {
                if (newCharge == 1)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Close 2", false);
                }
                else if (newCharge == 2)
                {
                    skeletonGraphic.AnimationState.SetAnimation(0, "Close 1", false);
                }
            }
        }
        
        // Stored even when the skeleton is missing, so the next comparison uses the latest charge.
        this.charge = newCharge;
    }
}
