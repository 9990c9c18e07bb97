/// <summary>
/// Spreadable mechanic for geysers with no spread element type. CreateGeyser makes a geyser with a
/// charge, default 2, and sets its spread quantity. CreateSpread turns a geyser's spread into a
/// random booster: rate 0–29 gives a random stripe booster, 30–59 gives SQUARE and 60–99 gives
/// SUPER_COLOR, which is about 30/30/40 percent. Origins other than geysers get null.
/// </summary>
public sealed class MechanicGeyser : MechanicSpreadableAbstract
{
    public MechanicGeyser () : base(ElementType.GEYSER, ElementType.NONE)
    {
    }

    public IElement CreateGeyser(int spreadQuantity, int charge = 2)
    {
        IElement node = base.createElement(charge);
        if(node is ElementGeyser)
        {
            (node as ElementGeyser).SetSpreadQuantity(spreadQuantity);
        }
        return node;
    }
    
    public override IElement CreateSpread(ElementSpreadableAbstract originElement)
    {
        IElement element = null;
        if (originElement is ElementGeyser)
        {
            int rate = UnityEngine.Random.Range(0, 100);
            BoosterType boosterType = rate < 30
                ? elementCreator.randomStripeBoosterType()
                : rate < 60 ? BoosterType.SQUARE : BoosterType.SUPER_COLOR;

            element = elementCreator.createBooster(boosterType);
        }
        return element;
    }
}
