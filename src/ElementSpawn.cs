/*
 * A movable placeholder of type NONE that ignores hits and clears.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class ElementSpawn : ElementAbstract, IElementMovable
{
    [Inject((int)ElementType.NONE)]
    public override IPool elementPool { get; set; }
    
    public ElementSpawn() : base(ElementType.NONE)
    {
        // Its own onInstantiated override does nothing, so the base reset and token creation run
        // only here, once per instance.
        base.onInstantiated();
    }

    override protected bool onHit(object sender)
    {
        return false;
    }

    override public void clear(bool visible = true)
    {
    }

    override public void onInstantiated()
    {}
}
