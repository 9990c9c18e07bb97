/// <summary>
/// Base hand booster with a fixed BoosterType that forwards activate to its injected command. It
/// passes itself as the boostable and casts the activator to IElement, so any other object arrives
/// as null.
/// </summary>
public abstract class HandBoosterAbstract : IHandBooster, IBoostable
{
    public virtual BoosterCommand booster { get; set; }

    public BoosterType BoosterType { get; }
    
    public HandBoosterAbstract (BoosterType boosterType)
    {
        BoosterType = boosterType;
    }

    public void activate (object activator = null, CellRC? rc = null)
    {
        booster.activate(this, activator as IElement, rc);
    }
}
