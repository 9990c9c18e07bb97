/*
 * Colored, movable crystal with one charge. Once its charge is empty, the next accepted hit fires
 * a square booster with the crystal as activator, and the crystal then waits to be cleared by that
 * blast. While Retain is set, only a hit from the injected square booster releases and clears it.
 */
using System.Linq;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementChargingCrystal : ElementChargeableAbstract, IElementColorable, IElementMovable {

    private const byte MAX_CHARGE = 1;

    [Inject(ElementType.CHARGING_CRYSTAL)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicChargingCrystal mechanic { get; set; }

    [Inject(BoosterType.NONE)]
    public BoosterCommand boosterCommand { get; set; }

    [Inject(BoosterType.SQUARE)]
    public IElement boosterSquare { get; set; }

    public ElementColor Color { get; set; }

    public override GoalDescriptor GoalDescriptor {
        get {
            return new GoalDescriptor(Type, (int)Color, GetCharge());
        }
    }

    public ElementChargingCrystal() : base(ElementType.CHARGING_CRYSTAL, MAX_CHARGE) { }

    public override void onInstantiated() {
        base.onInstantiated();
        // Color is reset to NONE each time the pooled crystal is instantiated.
        Color = ElementColor.NONE;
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

    protected override bool resist(IElement activator = null) {
        // Example with a maximum charge of 1: the first accepted hit counts 1 down to 0 through
        // the base, and the next one fires the square and returns false.
        bool result = true;
        // While charge remains the base counts it down; at zero the crystal finishes its own action
        // (so the square's hit, which takes passive pieces, reaches it), sets Retain and becomes the
        // booster's activator.
        if(GetCharge() > 0) {
            result = base.resist(activator);
        } else {
            SetActionComplete();
            retain();
            boosterCommand.activate(boosterSquare as IBoostable, this);
            result = false;
        }
        return result;
    }

    protected override bool onHit(object sender) {
        bool result = false;
        // Outside Retain, a booster always counts, and a match counts only when its first
        // element's color equals the crystal's color.
        if(!Retain) {
            if(sender is IBoostable) {
                resist(null);
                result = true;
            } else {
                ElementMatches matches = sender as ElementMatches;
                if(sender is ElementMatches) {
                    // Takes the first element of the match; if that element is colorless, the hit
                    // is ignored.
                    IElementColorable hitQuark = matches.ElementAt(0) as IElementColorable;
                    if(hitQuark != null && hitQuark.Color == Color) {
                        resist(null);
                        result = true;
                    }
                }
            }
        } else {
            // Compares by reference with the injected square booster; any other sender is ignored
            // while the crystal is retained.
            if(sender == (object)boosterSquare) {
                release();
                clear();
                result = true;
            }
        }
        return result;
    }

    public override ElementData toElementData() {
        ElementData data = base.toElementData();
        data.color = (int)Color;
        return data;
    }
}
