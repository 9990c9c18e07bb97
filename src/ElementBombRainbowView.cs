/*
 * Initializes the base view, then chooses the Spine skin from the element's color and loops the
 * idle clip.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using Animation = Spine.Animation;

public sealed class ElementBombRainbowView : ElementBombView
{
    public override void init(ElementData elementData)
    {
        base.init(elementData);

        // Without a skeleton graphic only the base init applies.
        if (skeletonGraphic != null) {
            // A color with no case here leaves both the skin and the animation unchanged.
            switch ((ElementColor) elementData.color) {
                case ElementColor.BLUE:
                    skeletonGraphic.Skeleton.SetSkin("blue");
                    skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
                    break;
                case ElementColor.GREEN:
                    skeletonGraphic.Skeleton.SetSkin("green");
                    skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
                    break;
                case ElementColor.ORANGE:
                    // ORANGE uses the skin named "turqoise", spelled exactly as the skeleton data
                    // must contain it.
                    skeletonGraphic.Skeleton.SetSkin("turqoise");
                    skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
                    break;
                case ElementColor.PURPLE:
                    skeletonGraphic.Skeleton.SetSkin("pink");
                    skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
                    break;
                case ElementColor.RED:
                    skeletonGraphic.Skeleton.SetSkin("red");
                    skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
                    break;
                case ElementColor.YELLOW:
                    skeletonGraphic.Skeleton.SetSkin("yellow");
                    skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
                    break;
            }
        }
    }
}
