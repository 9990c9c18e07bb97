/*
 * Movable super-color booster that carries a color and hands activation to the injected
 * SUPER_COLOR booster command. On instantiation the element creator ensures it has a color,
 * starting from NONE. That color appears in both the goal descriptor and the element data sent to
 * the view.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementBoosterSuperColor : ElementAbstract, IBoostable, IElementColorable, IElementMovable {

    [Inject(ElementType.BOOSTER_SUPER_COLOR)]
    public override IPool elementPool { get; set; }

    [Inject(BoosterType.SUPER_COLOR)]
    public BoosterCommand booster { get; set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }
    public BoosterType BoosterType { get; protected set; }
    public ElementColor Color { get; set; }

    public override GoalDescriptor GoalDescriptor {
        get {
            return new GoalDescriptor(Type, (int)Color);
        }
    }

    public override bool IsShuffling { get { return false; } }

    public ElementBoosterSuperColor() : base(ElementType.BOOSTER_SUPER_COLOR) {
        BoosterType = BoosterType.SUPER_COLOR;
    }

    public override void onInstantiated() {
        base.onInstantiated();
        elementCreator.EnsureElementColor(this, ElementColor.NONE);
    }

    public override ElementData toElementData() {
        ElementData data = base.toElementData();
        data.color = (int)Color;
        return data;
    }

    public void activate(object activator = null, CellRC? rc = null) {
        // Activation runs only while InState(null) is false. The activator reaches the command as
        // an IElement, or as null when it is anything else.
        if(!InState(null)) {
            booster.activate(this, activator as IElement);
        }
    }

    protected override bool onHit(object sender) {
        bool result = false;
        // A null sender, or any sender other than the booster itself that is not an
        // ElementMatches, activates it. Matches and self-hits return false and leave it alone.
        if(sender == null || (sender != this && !(sender is ElementMatches))) {
            activate();
            result = true;
        }
        return result;
    }
}
