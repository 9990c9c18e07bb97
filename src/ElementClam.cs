/*
 * Spreadable clam with one charge and up to three pearl spreads; the spreading is run by the CLAM
 * mechanic injected through the spreadable base.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementClam : ElementSpreadableAbstract {

    public const byte MAX_PEARL_SPREADS = 3;

    private const byte MAX_CHARGE = 1;

    [Inject(ElementType.CLAM)]
    public override MechanicSpreadableAbstract mechanic { get; set; }

    public ElementClam() : base(ElementType.CLAM, MAX_CHARGE, MAX_PEARL_SPREADS) { }
}
