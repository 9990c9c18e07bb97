/*
 * Chest with a single charge. When resist is called at zero, it refills to full and, if the
 * objective measures a goal, throws the chest into that goal; above zero, the base counts the
 * charge down.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementChest : ElementResistibleAbstract {

    private const byte MAX_CHARGE = 1;

    [Inject(ElementType.CHEST)]
    public override IPool elementPool { get; set; }

    public ElementChest() : base(ElementType.CHEST, MAX_CHARGE) { }

    protected override bool resist(IElement activator) {
        if(GetCharge() == 0) {
            SetCharge(MAX_CHARGE);
            GoalData? goalData = HDGlobal.LevelConfig.Objective.MeasureGoal(GoalDescriptor);
            if(goalData != null) {
                viewInterface.ThrowElementIntoGoal(Token, (GoalData)goalData);
            }
        } else {
            base.resist(activator);
        }
        // Every hit is reported as resisted.
        return true;
    }

    /// <summary>
    /// clear does nothing, so the chest is never removed through clear.
    /// </summary>
    public override void clear(bool visible = true) { }
}
