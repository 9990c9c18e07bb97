/*
 * Single-charge jelly in the SUBSTATE layer that reacts only to boosters, matchable elements and
 * cocos blockers.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementJelly : ElementResistibleAbstract {

    public const int MAX_CHARGE = 1;

    [Inject(ElementType.JELLY)]
    public override IPool elementPool { get; set; }

    public override ElementLayer LayerDefault {
        get {
            return ElementLayer.SUBSTATE;
        }
    }

    public ElementJelly() : base(ElementType.JELLY, MAX_CHARGE) { }

    protected override bool onHit(object sender) {

        // jelly resists to boosters and matches and blockers
        bool result = false;
        if(sender is IBoostable || sender is IElementMatchable || sender is ElementBlockerCocos) {
            // The hit counts as handled whatever resist returns; any other sender leaves the jelly
            // untouched.
            resist(sender as IElement);
            result = true;
        }
        return result;
    }
}
