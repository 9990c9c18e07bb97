/*
 * Booster element that pairs the DIAGONALS element type with the DIAGONALS booster type; all of
 * its activation behaviour lives in the booster base.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementBoosterDiagonals : ElementBoosterAbstract {

    [Inject(ElementType.BOOSTER_DIAGONALS)]
    public override IPool elementPool { get; set; }

    public ElementBoosterDiagonals() : base(ElementType.BOOSTER_DIAGONALS, BoosterType.DIAGONALS) { }
}
