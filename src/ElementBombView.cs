/*
 * Base view for bomb elements that holds the Spine skeleton graphic shared by its subclasses.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using Animation = Spine.Animation;

public class ElementBombView : ElementViewAbstract
{
    [SerializeField]
    protected SkeletonGraphic skeletonGraphic;
}
