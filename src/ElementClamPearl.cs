/*
 * Movable matchable pearl that matches only other pearls, and only when the base match rule also
 * agrees.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementClamPearl : ElementMatchableAbstract, IElementMovable {

    [Inject(ElementType.CLAM_PEARL)]
    public override IPool elementPool { get; set; }

    public ElementClamPearl() : base(ElementType.CLAM_PEARL) { }

    protected override bool isMatched(IElement pattern) {
        return pattern is ElementClamPearl && base.isMatched(pattern);
    }
}
