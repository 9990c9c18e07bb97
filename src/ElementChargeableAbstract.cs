/// <summary>
/// Resistible element with a Retain flag that is reset to false on instantiation; retain and
/// release call onRetain or onRelease only when the flag flips, so repeated calls do nothing.
/// </summary>
public abstract class ElementChargeableAbstract : ElementResistibleAbstract
{
	public bool Retain { get; private set; }

	public ElementChargeableAbstract(ElementType elementType, int maxCharge = 0)
		: base( elementType, maxCharge )
	{
	}

	public override void onInstantiated()
	{
		base.onInstantiated();
		Retain = false;
	}

	public void release()
	{
		if (Retain)	
		{
			Retain = false;
			onRelease();
		}
	}

	protected virtual void onRelease()
	{
	}

	public void retain()
	{
		if (!Retain)
		{
			Retain = true;
			onRetain();
		}
	}

	protected virtual void onRetain()
	{
	}
}
