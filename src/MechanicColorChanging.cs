/*
 * Color changing mechanic spawning from the top border, using NONE color by default. On retain,
 * each such element not yet retained that is still the grid's element for its token is retained.
 * On release, each retained, passive one still on the grid is released before the base release
 * runs.
 */
using UnityEngine;
using strange.extensions.pool.api;

public sealed class MechanicColorChanging : MechanicSpawnableAbstract
{
    public MechanicColorChanging() : base(ElementType.COLOR_CHANGING, SpawningBorder.TOP)
    {
    }

    public override IElement createElement()
    {
        return createElement(ElementColor.NONE);
    }

    public IElement createElement(ElementColor color)
    {
        IElement element = base.createElement();
        elementCreator.EnsureElementColor(element, color);
        return element;
    }

    /// <summary>
    /// The argument is ignored, so spawning is enabled whichever value the base logic passes.
    /// </summary>
    protected override void SetSpawningEnabled(bool value = true)
    {
        base.SetSpawningEnabled(true);
    }

    protected override bool onRetain()
    {
        for (var i = 0; i < Elements.Count; i++)
        {
            var element = Elements[i] as ElementColorChanging;
            // The token lookup skips elements that have left the grid or were replaced there.
            if (element != null && !element.Retain && grid.getElement(element.Token) == element)
            {
                element.retain();
            }
        }
        return base.onRetain();
    }

    protected override void onRelease()
    {
        for (var i = 0; i < Elements.Count; i++)
        {
            var element = Elements[i] as ElementColorChanging;
            if (element != null && element.Retain && element.IsPassive() && grid.getElement(element.Token) == element)
            {
                element.release();
            }
        }
        base.onRelease();
    }
}
