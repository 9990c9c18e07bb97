/*
 * Ice cage with a maximum charge of zero. The ice mechanic must approve each clear, and it is told
 * when removal completes, before the base removal runs.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementIce : ElementCageAbstract {

    [Inject]
    public MechanicIce mechanic { get; set; }

    [Inject(ElementType.ICE)]
    public override IPool elementPool { get; set; }

    public ElementIce() : base (ElementType.ICE, 0) { }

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
