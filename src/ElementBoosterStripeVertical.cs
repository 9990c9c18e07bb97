/*
 * Booster element that links the vertical stripe element type to its booster type; activation and
 * hits come entirely from the booster base.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementBoosterStripeVertical : ElementBoosterAbstract {

    [Inject(ElementType.BOOSTER_STRIPE_VERTICAL)]
    public override IPool elementPool { get; set; }

    public ElementBoosterStripeVertical() : base(ElementType.BOOSTER_STRIPE_VERTICAL, BoosterType.STRIPE_VERTICAL) { }
}
