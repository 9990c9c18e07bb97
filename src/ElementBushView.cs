/*
 * Shows a bush whose idle clip depends on charge: 1 shows the flower, any other value the plain
 * bush. When charge drops to 0 it plays the flower hit with particles. Destruction turns on the
 * bush particles and runs the base destruction 0.1 s later, through the private Destroy method
 * invoked by name.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementBushView : ElementViewAbstract
{
    [SerializeField] private SkeletonGraphic skeletonGraphic;
    [SerializeField] private ParticleSystem psBushDestroy;
    [SerializeField] private ParticleSystem psFlowerBushDestroy;

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        if (skeletonGraphic != null)
        {
            if (elementData.charge == 1)
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "flower idle", false);
            }
            else
            {
                skeletonGraphic.AnimationState.SetAnimation(0, "bush idle", false);
            }
        }
    }

    public override void onChanged(ElementData elementData)
    {
        // The hit effect needs both the skeleton and the flower particle system; otherwise only
        // the base change runs.
        if (elementData.charge == 0 && skeletonGraphic != null && psFlowerBushDestroy)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "flower hit", false);
            psFlowerBushDestroy.gameObject.SetActive(true);
            psFlowerBushDestroy.Play();
        }
        
        base.onChanged(elementData);
    }

    public override void startDestroying()
    {
        if (psBushDestroy)
        {
            psBushDestroy.gameObject.SetActive(true);
        }
        // The string must match the private method below; the delay lets the particles appear
        // first.
        Invoke("Destroy", 0.1f);
    }
    
    void Destroy()
    {
        base.startDestroying();
    }
}
