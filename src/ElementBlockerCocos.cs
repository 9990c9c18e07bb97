/*
 * Movable resistible blocker with a maximum charge of zero, pooled by its type; it adds no
 * behaviour of its own.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementBlockerCocos : ElementResistibleAbstract, IElementMovable {

    [Inject(ElementType.BLOCKER_COCOS)]
    public override IPool elementPool { get; set; }

    public ElementBlockerCocos() : base(ElementType.BLOCKER_COCOS, 0) { }
}
