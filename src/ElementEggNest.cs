/*
 * Nest that fills with eggs caught from the cell directly above, gaining one charge per egg up to
 * three. When full, it is marked for removal through the mechanic. If CLEAR_COMPLETE is off, it is
 * instead counted toward the objective goal and stays on the board.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementEggNest : ElementChargeableAbstract {

    public const byte MAX_CHARGE = 3;

    /// <summary>
    /// This flag is static and writable, so changing it affects every nest.
    /// </summary>
    public static bool CLEAR_COMPLETE = true;

    [Inject(ElementType.EGG_NEST)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicEggNest mechanic { get; set; }

    public ElementEggNest() : base(ElementType.EGG_NEST, MAX_CHARGE) { }

    public void CatchEgg(IElement egg) {
        resist(egg);
    }

    protected override bool resist(IElement activator) {
        bool result = false;
        if(activator is ElementEgg) {
            // Only an egg in the cell right above counts; other activators change nothing and end
            // the hit.
            if(RC.up == activator.RC) {
                int charge = GetCharge();
                // Example: a nest at charge 2 that catches an egg reaches 3, which equals
                // MAX_CHARGE and triggers the full-nest step; at 3, further eggs are ignored.
                if(charge < MAX_CHARGE) {
                    SetCharge(++charge);
                    result = true;
                    if(charge == MAX_CHARGE) {
                        if(CLEAR_COMPLETE) {
                            mechanic.MarkNestToRemove(this);
                        } else {
                            HDGlobal.LevelConfig.Objective.MeasureGoal(this.GoalDescriptor, true);
                        }
                    }
                }
            }
        }
        return result;
    }
}
