using System;

public abstract class ElementResistibleAbstract : ElementAbstract, IElementResistible
{
	private int charge;

	public virtual int MaxCharge { get; protected set; }

	public override bool IsShuffling { get { return false; } }

	public ElementResistibleAbstract(ElementType elementType, int maxCharge = 0) : base(elementType)
	{
		MaxCharge = maxCharge;
	}

	public override void onInstantiated()
	{
		base.onInstantiated();
		charge = MaxCharge;
	}

	public override GoalDescriptor GoalDescriptor
	{
		get
		{
			// The current charge is part of the goal, so the same type with a different charge
			// counts as a different goal.
			return new GoalDescriptor(Type, initialCharge: GetCharge());
		}
	}

	public virtual void initCharge(int value)
	{
		// Clamps to 0..MaxCharge. For example, with MaxCharge 3, initCharge(5) gives 3 and
		// initCharge(-1) gives 0.
		charge = Math.Max(0, Math.Min(value, MaxCharge));
	}

	public virtual int GetCharge()
	{
		return charge;
	}

	protected virtual void SetCharge(int newCharge)
	{
		charge = newCharge;
		SetElementActive();
		CompleteChange();
	}

	protected virtual bool resist(IElement activator = null)
	{
		bool success = true;

		var charge = GetCharge();
		// Each hit takes one charge and returns true; a hit at zero charge clears the element and
		// returns false. An override returns false, too, for a hit that changes nothing.
		if (charge > 0)
		{
			var newCharge = charge - 1;
			SetCharge(newCharge);
		}
		else
		{
			success = false;
			SetElementActive();
			clear(true);
		}
		return success;
	}

	protected override bool onHit(object sender)
	{
		bool isHit = false;
		// Boosters always hit. Matches hit only when successful, and they pass the first matched
		// element as the activator. A hit that neither took a charge nor cleared the element ends.
		if (sender is IBoostable)
		{
			isHit = resist(sender as IElement) || InState(EState.CLEARING);
		}
		else if (sender is ElementMatches)
		{
			var matches = sender as ElementMatches;
			if (matches.Success)
			{
				var originElement = matches[0];
				isHit = resist(originElement) || InState(EState.CLEARING);
			}
		}
		return isHit;
	}

	public override ElementData toElementData()
	{
		var data = base.toElementData();
		data.charge = GetCharge();
		return data;
	}
}
