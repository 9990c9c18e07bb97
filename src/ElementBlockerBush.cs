/*
 * Bush blocker built on the resistible base with a maximum charge of two; all of its hit and clear
 * behaviour comes from that base.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementBlockerBush : ElementResistibleAbstract {

    [Inject(ElementType.BLOCKER_BUSH)]
    public override IPool elementPool { get; set; }

    const byte MAX_CHARGE = 2;
    public ElementBlockerBush() : base(ElementType.BLOCKER_BUSH, MAX_CHARGE) { }
}
