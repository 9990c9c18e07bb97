/*
 * Resistible flower with two charges and its own Retain and Changed flags. retain takes effect
 * only while the flower is on the grid, and it clears Changed; any later SetCharge sets Changed
 * again. On release, a flower whose charge did not change while retained gains one charge, up to
 * the maximum of two.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementChargingFlower : ElementResistibleAbstract {

    private const byte MAX_CHARGE = 2;

    public bool Retain { get; private set; }
    public bool Changed { get; private set; }

    [Inject(ElementType.BLOCKER_CHARGING_FLOWER)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicChargingFlower mechanic { get; set; }

    public ElementChargingFlower() : base(ElementType.BLOCKER_CHARGING_FLOWER, MAX_CHARGE) { }

    public override void onInstantiated() {
        base.onInstantiated();
        Retain = false;
        Changed = false;
    }

    protected override void SetCharge(int newCharge) {
        base.SetCharge(newCharge);
        Changed = true;
    }

    public void retain() {
        if(!Retain && grid.ContainsElement(this)) {
            Retain = true;
            Changed = false;
        }
    }

    public void release() {
        if(Retain) {
            Retain = false;
            int ownCharge = GetCharge();
            // Example: a flower retained at charge 1 and never hit goes to 2 on release; a flower
            // already at 2 stays unchanged.
            if(!Changed && ownCharge < MAX_CHARGE) {
                SetCharge(ownCharge + 1);
            }
        }
    }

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
