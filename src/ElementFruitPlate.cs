/*
 * Double-size plate holding up to six fruits, with a maximum charge one below that count, which is
 * five. Its goal descriptor carries the current charge. Each resisted hit measures that goal and
 * throws the plate token into it when the objective returns one.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementFruitPlate : ElementResistibleAbstract {

    public static readonly ElementSize size = ElementSize.Double;

    public const int MAX_FRUITS = 6;
    public const int MAX_CHARGE = MAX_FRUITS - 1;

    [Inject(ElementType.FRUIT_PLATE)]
    public override IPool elementPool { get; set; }

    public override GoalDescriptor GoalDescriptor {
        get {
            return new GoalDescriptor(Type, 0, GetCharge());
        }
    }

    public override ElementSize Size { get { return size; } }

    public ElementFruitPlate() : base(ElementType.FRUIT_PLATE, MAX_CHARGE) { }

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
}
