/*
 * Honey substate element drawn from its own pool. When its removal completes, it first reports to
 * the shared bee-honey mechanic and then runs the base removal.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementBeeHoney : ElementSubstateAbstract {

    [Inject(ElementType.BEE_HONEY)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicBeeHoney mechanic { get; set; }

    public ElementBeeHoney() : base(ElementType.BEE_HONEY) { }

    public override void OnRemoveComplete() {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }
}
