/// <summary>
/// Forwards each turn's retain and release to every charging flower held. retain returns the base
/// result after the flowers, while release calls only the flowers. The casts throw for any element
/// that is not an ElementChargingFlower.
/// </summary>
public sealed class MechanicChargingFlower : MechanicElementAbstract
{
    public MechanicChargingFlower() : base(ElementType.BLOCKER_CHARGING_FLOWER)
    {
    }

    protected override bool onRetain()
    {
        foreach (IElement element in Elements)
        {
            ((ElementChargingFlower)element).retain();
        }
        return base.onRetain();
    }

    protected override void onRelease()
    {
        foreach (IElement element in Elements)
        {
            ((ElementChargingFlower)element).release();
        }
    }
}
