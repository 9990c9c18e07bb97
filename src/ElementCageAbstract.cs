public abstract class ElementCageAbstract : ElementResistibleAbstract, IElementCageable
{
	private IElement protegee;

	public ElementCageAbstract(ElementType elementType, int maxCharge = 0)
		: base( elementType, maxCharge )
	{
	}

	public override void onInstantiated()
	{
		base.onInstantiated();
		protegee = null;
	}

	public IElement getProtegee()
	{
		return protegee;
	}

	public void setProtegee(IElement protegee)
	{
		this.protegee = protegee;	
	}

	/// <summary>
	/// While charge remains, the base resistance applies. At zero charge the cage removes itself
	/// and puts the protected element back in its cell.
	/// </summary>
	protected override bool resist(IElement activator = null)
	{
		var isOn = true;
		if(GetCharge() > 0)
		{
			isOn = base.resist(activator);
		}
		else
		{
			// The cell is read first so the protegee can be placed where the cage stood once the
			// cage leaves the grid.
			var holder = Holder;
			clear(false); // supprime la grille
			grid.RemoveElement(this); // supprime la cage du flow
			// resume l'element cache
			grid.setElement(protegee, holder);
			// An empty cage leaves its cell empty, to be refilled.
			protegee?.SetElementActive();
			viewInterface.DeleteCage(Token);
			isOn = false;
		}
		return isOn;
	}

	public override ElementData toElementData()
	{
		var data = base.toElementData();
		if(protegee != null)
			data.child = protegee.toElementData();
		return data;
	}
}
