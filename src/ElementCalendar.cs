/*
 * Double-size calendar that sits in the SUBSTATE layer by default. Hits never affect it, because
 * onHit always returns false. Clearing needs the calendar mechanic's approval, and the mechanic is
 * notified when removal completes, before the base removal runs.
 */
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementCalendar : ElementAbstract {

    [Inject(ElementType.CALENDAR)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicCalendar mechanic { get; set; }

    public static readonly ElementSize size = ElementSize.Double;

    public override ElementSize Size { get { return size; } }

    public ElementCalendar() : base(ElementType.CALENDAR) { }

    public override ElementLayer LayerDefault {
        get {
            return ElementLayer.SUBSTATE;
        }
    }

    protected override bool onHit(object sender) { return false; }

    public override void clear(bool visible = true) {
        if(mechanic.canClear(this)) {
            base.clear(visible);
        }
    }

    public override void OnRemoveComplete() {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }
}
