/*
 * Booster element that ties the SQUARE element type to the SQUARE booster type and relies on the
 * booster base for everything else.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementBoosterSquare : ElementBoosterAbstract {

    [Inject(ElementType.BOOSTER_SQUARE)]
    public override IPool elementPool { get; set; }

    public ElementBoosterSquare() : base(ElementType.BOOSTER_SQUARE, BoosterType.SQUARE) { }
}
