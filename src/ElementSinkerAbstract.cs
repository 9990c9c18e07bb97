/// <summary>
/// Movable element that never shuffles; clear does nothing while its sinker mechanic contains it,
/// and otherwise runs the base clear.
/// </summary>
public abstract class ElementSinkerAbstract : ElementAbstract, IElementMovable
{
	public abstract MechanicSinker mechanic { get; set; }

	public override bool IsShuffling { get { return false; } }

	public ElementSinkerAbstract(ElementType elementType) : base(elementType)
	{
	}

	public override void clear(bool visible = true)
	{
		if (!mechanic.Contains(this))
			base.clear(visible);
	}
}
