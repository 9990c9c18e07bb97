using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

/// <summary>
/// The generator never loses charge; every hit just makes the mechanic retain ice, and the hit ends.
/// </summary>
public sealed class ElementIceGenerator : ElementChargeableAbstract {

    [Inject]
    public MechanicIce mechanic { get; set; }

    [Inject(ElementType.ICE_GENERATOR)]
    public override IPool elementPool { get; set; }

    public ElementIceGenerator() : base(ElementType.ICE_GENERATOR, 0) { }

    protected override bool resist(IElement activator) {
        mechanic.RetainIce();

        return false;
    }
}
