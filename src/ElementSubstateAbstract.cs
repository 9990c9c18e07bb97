/// <summary>
/// Element on the substate layer by default; a hit from a boostable, matchable or
/// ElementBlockerCocos sender other than itself clears it and counts, and any other hit is ignored.
/// </summary>
public abstract class ElementSubstateAbstract : ElementAbstract
{
    public ElementSubstateAbstract(ElementType elementType) : base(elementType)
    {
    }

    public override ElementLayer LayerDefault
    {
        get { return ElementLayer.SUBSTATE; }
    }

    protected override bool onHit(object sender)
    {
        bool isHit = false;
        if (sender != this)
        {
            if (sender is IBoostable || sender is IElementMatchable || sender is ElementBlockerCocos)
            {
                clear();
                isHit = true;
            }
        }
        return isHit;
    }
}
