/*
 * Drum blocker that is never removed: clear, SetCharge and CompleteChange do nothing, and every
 * resist returns true.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementBlockerDjembeDrum : ElementResistibleAbstract {

    [Inject(ElementType.BLOCKER_DJEMBE_DRUM)]
    public override IPool elementPool { get; set; }

    private const byte MAX_CHARGE = 0;

    public ElementBlockerDjembeDrum() : base(ElementType.BLOCKER_DJEMBE_DRUM, MAX_CHARGE) { }

    protected override bool resist(IElement activator = null) {
        // When the objective measures a goal for this drum, the view throws the drum token into
        // that goal; otherwise the action is completed directly.
        GoalData? goalData = HDGlobal.LevelConfig.Objective.MeasureGoal(GoalDescriptor);
        if(goalData != null) {
            viewInterface.ThrowElementIntoGoal(Token, (GoalData)goalData);
        } else {
            SetActionComplete();
        }
        return true;
    }

    public override void clear(bool visible = true) { }

    protected override void SetCharge(int newCharge) { }

    public override void CompleteChange() { }
}
