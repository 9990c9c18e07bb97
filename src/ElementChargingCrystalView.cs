/*
 * Crystal element view that picks a Spine skin from the element's color and shows its charge
 * state. Charge 1 idles normally, while charge 0 plays the charged idle at init or the hit
 * animation on a change, and in both cases turns the glow particles on. The glow is switched off
 * again when destruction finishes.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementChargingCrystalView : ElementViewAbstract
{
    public SkeletonGraphic skeletonGraphic;
    public ParticleSystem psGlow;

    public override void init(ElementData elementData) {
        base.init(elementData);

        // Colors outside the six cases leave the skeleton's current skin unchanged.
        ElementColor color = (ElementColor) elementData.color;

        switch (color)
        {
            case ElementColor.BLUE:
                skeletonGraphic.Skeleton.SetSkin("blue");
                break;

            case ElementColor.GREEN:
                skeletonGraphic.Skeleton.SetSkin("green");
                break;

            case ElementColor.ORANGE:
                skeletonGraphic.Skeleton.SetSkin("orange");
                break;

            case ElementColor.PURPLE:
                skeletonGraphic.Skeleton.SetSkin("purple");
                break;

            case ElementColor.RED:
                skeletonGraphic.Skeleton.SetSkin("red");
                break;

            case ElementColor.YELLOW:
                skeletonGraphic.Skeleton.SetSkin("yellow");
                break;
        }

        // Charges other than 0 and 1 set no animation here.
        if (elementData.charge == 1)
            skeletonGraphic.AnimationState.SetAnimation(0, $"norm idle", false);
        else if (elementData.charge == 0)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, $"charge idle", false);
            psGlow.gameObject.SetActive(true);
        }
    }

    public override void onChanged(ElementData elementData)
    {
        // Only a change to charge 0 is animated; any other new charge leaves the current animation
        // running.
        if (elementData.charge == 0)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "hit", false);
            psGlow.gameObject.SetActive(true);
        }

        base.onChanged(elementData);
    }

    protected override void onFinishDestroying()
    {
        if (psGlow != null)
            psGlow.gameObject.SetActive(false);
        
        base.onFinishDestroying();
    }
}
