/*
 * Resistible blocker with a maximum charge of zero whose clear is empty, so clear calls never
 * remove it; hits go through the base.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementBlockerStoneHead : ElementResistibleAbstract {

    [Inject(ElementType.BLOCKER_STONE_HEAD)]
    public override IPool elementPool { get; set; }

    public ElementBlockerStoneHead() : base(ElementType.BLOCKER_STONE_HEAD, 0) { }

    public override void clear(bool visible = true) { }
}
