/*
 * Cage whose hits reach the base cage logic only when the sender is boostable. Any other hit
 * returns false and ends at once.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class ElementSteelCage : ElementCageAbstract
{
    [Inject((int)ElementType.STEELCAGE)]
    public override IPool elementPool { get; set; }
    
    public ElementSteelCage() : base(ElementType.STEELCAGE)
    {}

    override protected bool onHit(object sender)
    {
        bool result = false;
        
        if (sender is IBoostable)
        {
            result = base.onHit(sender);
        }
        
        return result;
    }
}
