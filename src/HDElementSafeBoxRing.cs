/*
 * Ring left by an open safe box; it ignores hits and clears, and comes from the SAFEBOX_RING pool.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class HDElementSafeBoxRing : ElementAbstract
{
    [Inject((int)ElementType.SAFEBOX_RING)]
    public override IPool elementPool { get; set; }
    
    public HDElementSafeBoxRing() : base(ElementType.SAFEBOX_RING)
    {}

    override protected bool onHit(object sender)
    {
        return false;
    }

    override public void clear(bool visible = true)
    {}
}
