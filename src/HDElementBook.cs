/*
 * A colourable book that ignores hits and clears, so it leaves play only when a bookshelf gives it
 * up.
 */
using strange.extensions.pool.api;
public sealed class HDElementBook : ElementColorableAbstract
{
	[Inject((int)ElementType.BOOK)]
	public override IPool elementPool { get; set; }

	public HDElementBook() : base(ElementType.BOOK)
    {}

    public override GoalDescriptor GoalDescriptor
    {
        // The goal carries no colour, so books of every colour count toward one goal.
        get{return new GoalDescriptor(ElementType.BOOK);}
    }

    public override void onInstantiated()
    {
        base.onInstantiated();
        Color = ElementColor.NONE;
    }

    override protected bool onHit(object sender)
    {
		return false;
	}

    override public void clear(bool visible = true)
    {}
}
