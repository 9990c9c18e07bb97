/*
 * Hit handling for matchable elements, plus ElementMatches, a list of matched elements tagged with
 * a shape. A hit from a non-empty group containing this element clears it; any other sender goes
 * to the base handling.
 */
using System.Linq;
using UnityEngine;

public abstract class ElementMatchableAbstract : ElementAbstract, IElementMatchable
{
    public ElementMatchableAbstract(ElementType type) : base(type) { }

    protected override bool onHit(object sender)
    {
        var hasBeenHit = false;
        var matches = sender as ElementMatches;
        if (matches != null && matches.Success && matches.Contains(this))
        {
           // Only straight runs of three or fewer pass true, such as a horizontal three; a
           // horizontal four or an L, T or square passes false.
           bool zeroCharge = matches.Count <= 3 && (matches.Shape == MatchShape.VERTICAL || matches.Shape == MatchShape.HORIZONTAL);
            clear(zeroCharge);
            hasBeenHit = true;
        }
        else
        {
            hasBeenHit = base.onHit(sender);
        }
        return hasBeenHit;
    }

    protected virtual bool isMatched(IElement pattern)
    {
        return pattern is IElementMatchable;
    }

    public IElement Matches(IElement pattern)
    {
        return isMatched(pattern) ? this : null;
    }
}

public sealed class ElementMatches : ElementList
{
    public MatchShape Shape;
    public bool Success { get { return this.Any(); } }

    public ElementMatches() : base(5) { }

    public ElementMatches(ElementMatches that) : base(that)
    {
        this.Shape = that.Shape;
    }

    public ElementMatches Copy()
    {
        return new ElementMatches(this);
    }

    /// <summary>
    /// new hides List.Clear, so the shape resets only through a reference typed as ElementMatches.
    /// </summary>
    public new void Clear()
    {
        base.Clear();
        Shape = MatchShape.NONE;
    }
}
