/*
 * Double-size spreadable geyser whose goal descriptor includes its current charge. The spreadable
 * base gets MAX_SPREADS, which is two, as both the maximum charge and the spread count. The
 * spreading is run by the injected GEYSER mechanic.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementGeyser : ElementSpreadableAbstract {

    public static readonly ElementSize size = ElementSize.Double;

    public static class CHARGE {
        public const byte MAX = 2;
        public const byte DEFAULT = 2;
    }

    public const byte MAX_SPREADS = 2;

    [Inject(ElementType.GEYSER)]
    public override MechanicSpreadableAbstract mechanic { get; set; }

    public override GoalDescriptor GoalDescriptor {
        get {
            return new GoalDescriptor(Type, 0, GetCharge());
        }
    }

    public override ElementSize Size { get { return size; } }

    public ElementGeyser() : base(ElementType.GEYSER, MAX_SPREADS, MAX_SPREADS) { }
}
