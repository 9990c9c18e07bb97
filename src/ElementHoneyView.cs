/*
 * Honey element view that plays a spawn animation on init and, when destroyed, plays its particle
 * effect and runs the base destruction 0.1 seconds later.
 */
using UnityEngine;
using Spine.Unity;


public sealed class ElementHoneyView : ElementViewAbstract
{
    public SkeletonGraphic skeletonGraphic;
    public ParticleSystem psHoneyDestroy;

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        
        skeletonGraphic.AnimationState.SetAnimation(0, "Spawn", false);
    }

    public override void startDestroying()
    {
        psHoneyDestroy.Play();
        Invoke("Destroy", 0.1F);
    }

    private void Destroy()
    {
        base.startDestroying();
    }
}
