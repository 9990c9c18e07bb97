/*
 * Booster element that links the horizontal stripe element type to the horizontal stripe booster
 * type; the booster base supplies all of its behaviour.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementBoosterStripeHorizontal : ElementBoosterAbstract {

    [Inject(ElementType.BOOSTER_STRIPE_HORIZONTAL)]
    public override IPool elementPool { get; set; }

    public ElementBoosterStripeHorizontal() : base(ElementType.BOOSTER_STRIPE_HORIZONTAL, BoosterType.STRIPE_HORIZONTAL) { }
}
