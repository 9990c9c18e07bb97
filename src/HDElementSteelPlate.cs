/*
 * A plate with a starting charge of 0 that reacts only to boostable senders.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class HDElementSteelPlate : ElementResistibleAbstract
{
    [Inject((int)ElementType.STEEL_PLATE)]
    public override IPool elementPool { get; set; }
    
	public HDElementSteelPlate() : base(ElementType.STEEL_PLATE, 0)
    {}

    override protected bool onHit(object sender)
    {
        bool result = false;

        var boostable = sender as IBoostable;
        if (boostable != null)
        {
            // The sender is passed only if it is also an IElement, otherwise null, and the hit
            // stays in progress whatever resist returns.
            resist(sender as IElement);
            result = true;
        }
        
        return result;
    }
}
