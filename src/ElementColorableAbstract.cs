/// <summary>
/// Matchable element whose color resets to NONE on instantiation. It matches a pattern only when
/// the pattern is colorable with the same color and passes the base check, and its goal descriptor
/// and saved data carry the color as an int.
/// </summary>
public abstract class ElementColorableAbstract : ElementMatchableAbstract, IElementColorable
{
	public virtual ElementColor Color { get; set; }
	public override GoalDescriptor GoalDescriptor { get { return new GoalDescriptor(Type, (int)Color); } }

	public ElementColorableAbstract(ElementType type) : base(type)
	{
	}

	public override void onInstantiated()
	{
		base.onInstantiated();
		Color = ElementColor.NONE;
	}
		
	protected override bool isMatched(IElement pattern)
	{
        var p = pattern as IElementColorable;

		return p != null && p.Color == Color && base.isMatched(pattern);
	}

	public override ElementData toElementData()
	{
		var data = base.toElementData();
		data.color = (int)Color;
		return data;
	}
}
