/*
 * Cage element with a maximum charge of zero, pooled by its type; all of its caging behaviour
 * comes from the cage base.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementCage : ElementCageAbstract {

    [Inject(ElementType.CAGE)]
    public override IPool elementPool { get; set; }

    public ElementCage() : base(ElementType.CAGE, 0) { }
}
