/*
 * Bee piece that matches only other bees and leaves honey behind. Clearing is gated by the
 * injected bee-honey mechanic. When its removal finishes, or when a hit it delivers completes, it
 * places a honey element in the SUBSTATE layer of its last cell unless that slot is already taken.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementBee : ElementMatchableAbstract, IElementMovable {

    [Inject(ElementType.BEE)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicBeeHoney mechanic { get; set; }

    public ElementBee() : base(ElementType.BEE) { }

    public override bool IsShuffling { get { return false; } }

    protected override bool isMatched(IElement pattern) {
        // A match needs both the bee type test and the base match rule to pass.
        return pattern is ElementBee && base.isMatched(pattern);
    }

    public override void clear(bool visible = true) {
        if(mechanic.canClear(this)) {
            base.clear(visible);
        }
    }

    public override void OnRemoveComplete() {
        // The mechanic is told before the base removal runs, and honey is spawned after it.
        mechanic.clear(this);
        base.OnRemoveComplete();
        spawnHoney();
    }

    protected override void onHitComplete(IElement receiver) {
        spawnHoney();
    }

    private void spawnHoney() {
        // The target is the SUBSTATE layer of LastHolder's cell; if any element already occupies
        // it, no honey is created.
        CellHolder holder = new CellHolder(LastHolder.rc, ElementLayer.SUBSTATE);
        IElement hElement = grid.getElement(holder);
        if(hElement == null) {
            hElement = mechanic.spawnBeeHoney();
            grid.setElement(hElement, holder);
            // The grid holds the honey before the view is told to start its creation.
            viewInterface.onElementCreatingStart(hElement.toElementData());
        }
    }
}
