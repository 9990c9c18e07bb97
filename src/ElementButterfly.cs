/*
 * Colorable butterfly that never shuffles. The butterfly mechanic decides whether clear proceeds,
 * and it is told when removal completes, before the base removal runs.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementButterfly : ElementColorableAbstract {

    [Inject(ElementType.BUTTERFLY)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicButterfly mechanic { get; set; }

    public ElementButterfly() : base(ElementType.BUTTERFLY) { }

    public override bool IsShuffling { get { return false; } }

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
