/*
 * Charging crystal mechanic spawning from the top border. The parameterless createElement passes
 * ElementColor.NONE to the color overload, which creates through the base and has the creator
 * apply the color.
 */
using UnityEngine;
using strange.extensions.pool.api;

public sealed class MechanicChargingCrystal : MechanicSpawnableAbstract
{
    public MechanicChargingCrystal() : base(ElementType.CHARGING_CRYSTAL, SpawningBorder.TOP)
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
}
