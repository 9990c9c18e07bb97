/*
 * A booster element of the FLYER booster type, taken from the BOOSTER_FLYER pool.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class HDElementBoosterFlyer : ElementBoosterAbstract
{
    [Inject((int)ElementType.BOOSTER_FLYER)]
    public override IPool elementPool { get; set; }
    
    public HDElementBoosterFlyer() : base(ElementType.BOOSTER_FLYER, BoosterType.FLYER)
    {}
}
