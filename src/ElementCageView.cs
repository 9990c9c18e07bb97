/*
 * Spawns the "cage-destroy" prefab from Resources under the cage's parent at its local position,
 * then runs the base destruction.
 */
using Spine.Unity;
using UnityEngine;

public sealed class ElementCageView : ElementRetainAbstractView
{
    public override void startDestroying()
    {
        Instantiate(Resources.Load<GameObject>(System.IO.Path.Combine("prefab", "cage-destroy")),
            transform.parent).transform.localPosition = transform.localPosition;
        
        base.startDestroying();
    }
}
