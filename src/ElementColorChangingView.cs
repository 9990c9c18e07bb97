/*
 * Element view that changes color in three steps on each change: a prechange animation, a Spine
 * skin swap to the new color, and a postchange animation. The base change handling runs only after
 * postchange completes, and destruction plays a particle effect and finishes 0.1 seconds later.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementColorChangingView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    private ParticleSystem psDestroyElement;

    public override void onChanged(ElementData elementData) {

        skeletonGraphic.AnimationState.SetAnimation(0, "prechange", false)
            .Complete += delegate(Spine.TrackEntry a)
            {
                // The skin swaps only when prechange completes, so prechange still shows the old
                // color.
                SetColor((ElementColor) elementData.color);
                // base.onChanged waits for postchange to complete; if either animation never
                // completes, the base change handling does not run.
                skeletonGraphic.AnimationState.SetAnimation(0, "postchange", false)
                    .Complete += delegate (Spine.TrackEntry b) { base.onChanged(elementData); };
            };
    }

    public override void init(ElementData elementData) {
        base.init(elementData);

        SetColor((ElementColor)elementData.color);
        
        skeletonGraphic.AnimationState.SetAnimation(0, "idle", false);
    }

    void runPSDesrtroy()
    {
        if (psDestroyElement != null)
        {
            psDestroyElement.Play();
        }
    }
    
    public override void startDestroying()
    {
        runPSDesrtroy();
        // Invoked by name, so renaming onFinishDestroying breaks the delayed call without a
        // compile error.
        Invoke("onFinishDestroying", 0.1F);
    }

    private void SetColor(ElementColor color)
    {
        // Colors outside the six cases keep the current skin.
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
    }
}
