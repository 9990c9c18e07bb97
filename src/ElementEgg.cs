/*
 * Movable egg that never shuffles. clear is skipped while the egg-nest mechanic still contains the
 * egg; otherwise the base clears it.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementEgg : ElementAbstract, IElementMovable {

    [Inject(ElementType.EGG)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicEggNest mechanic { get; set; }

    public ElementEgg() : base(ElementType.EGG) { }

    public override bool IsShuffling { get { return false; } }

    public override void clear(bool visible = true) {
        if(!mechanic.Contains(this)) {
            base.clear(visible);
        }
    }
}
