/*
 * Movable jar holding fireflies, with two charges. Each resisted hit measures a FIREFLY goal, not
 * a jar goal, and throws the jar into that goal when one exists. Clearing needs the firefly-jar
 * mechanic's approval, and the mechanic is told when removal finishes.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementFireflyJar : ElementResistibleAbstract, IElementMovable {

    public const int MAX_FLIES = 3;
    public const int MAX_CHARGE = 2;

    /// <summary>
    /// A single static descriptor, so every jar reports the same FIREFLY goal.
    /// </summary>
    private static GoalDescriptor fireflyDescriptor = new GoalDescriptor(ElementType.FIREFLY);

    [Inject(ElementType.FIREFLY_JAR)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicFireflyJar mechanic { get; set; }

    public override GoalDescriptor GoalDescriptor {
        get {
            return fireflyDescriptor;
        }
    }

    public ElementFireflyJar() : base(ElementType.FIREFLY_JAR, MAX_CHARGE) { }

    public int GetFireflyCount() {
        // The count is the charge plus one: a full charge of 2 gives 3, which equals MAX_FLIES,
        // and a charge of zero still gives 1.
        return GetCharge() + 1;
    }

    protected override bool resist(IElement activator) {
        bool isResisted = base.resist(activator);
        if(isResisted) {
            GoalData? goalData = HDGlobal.LevelConfig.Objective.MeasureGoal(GoalDescriptor);
            if(goalData != null) {
                viewInterface.ThrowElementIntoGoal(Token, (GoalData)goalData);
            }
        }
        return isResisted;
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
