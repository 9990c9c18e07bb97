/// <summary>
/// Base for booster elements whose effect runs through an injected BoosterCommand. A hit from null,
/// or from any sender other than itself or a match group, activates it. activate returns early
/// while InState() is true; otherwise it passes itself, the activator as an element, and an
/// optional cell.
/// </summary>
public abstract class ElementBoosterAbstract : ElementAbstract, IElementMovable, IBoostable
{
	[Inject(BoosterType.NONE)] public BoosterCommand booster { get; set; }
	private readonly BoosterType boosterType;
	public BoosterType BoosterType { get { return boosterType; } }
	public override bool IsShuffling { get { return false; } }

	public ElementBoosterAbstract(ElementType type, BoosterType boosterType) : base(type)
	{
		this.boosterType = boosterType;
	}

	protected override bool onHit(object sender)
	{
		var hasBeenHit = false;
		if(sender == null || (sender != this && !(sender is ElementMatches)))
		{
			activate();
			hasBeenHit = true;
		}
		return hasBeenHit;
	}

	public void activate(object activator = null, CellRC? rc = null)
	{
		if (InState())
		{
			return;
		}

		booster.activate(this, (activator as IElement), rc);
	}
}
