/*
 * Single-charge cage that is itself matchable: it matches a pattern when its protected element
 * does, and returns itself as the match. A booster always hits it, while a match hits it only when
 * the match succeeded and contains the chain. clear runs only at zero charge.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementJellyChain : ElementCageAbstract, IElementMatchable {

    private const byte MAX_CHARGE = 1;

    [Inject(ElementType.JELLY_CHAIN)]
    public override IPool elementPool { get; set; }

    public ElementJellyChain() : base(ElementType.JELLY_CHAIN, MAX_CHARGE) { }

    public override void clear(bool visible = true) {
        if(GetCharge() == 0) {
            base.clear(visible);
        }
    }

    protected override bool onHit(object sender) {
        bool result = false;
        if(sender is IBoostable) {
            result = base.onHit(sender);
        } else {
            ElementMatches matches = sender as ElementMatches;
            if(matches != null && matches.Success && matches.Contains(this)) {
                result = base.onHit(sender);
            }
        }
        return result;
    }

    public IElement Matches(IElement pattern) {
        IElementMatchable matchMe = getProtegee() as IElementMatchable;
        // Returns null when there is no matchable protegee or when the protegee rejects the
        // pattern.
        if(matchMe == null || matchMe.Matches(pattern) == null) {
            return null;
        }
        return this;
    }
}
