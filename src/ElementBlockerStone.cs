/*
 * Stone blocker that rests entirely on the resistible base with a maximum charge of three; it adds
 * no behaviour of its own.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementBlockerStone : ElementResistibleAbstract {

    [Inject(ElementType.BLOCKER_STONE)]
    public override IPool elementPool { get; set; }

    const byte MAX_CHARGE = 3;

    public ElementBlockerStone() : base(ElementType.BLOCKER_STONE, MAX_CHARGE) { }
}
