using System;

public abstract class ElementSpreadableAbstract : ElementChargeableAbstract
{
	public abstract MechanicSpreadableAbstract mechanic { get; set; }

	protected virtual SpreadQuantity spreadQuantity { get; set; }

	public ElementSpreadableAbstract(ElementType elementType, int maxCharge, int MaxSpreads) : base(elementType, maxCharge)
	{
		spreadQuantity = new SpreadQuantity(MaxSpreads);
	}

	protected override void onRelease()
	{
		// Charge is refilled before spreading, so the element starts again at full charge.
		SetCharge(MaxCharge);
		mechanic.SpreadFrom(this);
	}

	protected override void onRetain()
	{
		mechanic.retain();
	}

	protected override bool resist(IElement activator)
	{
		// While retained, hits change nothing and end.
		bool result = false;
		if (!Retain)
		{
			// base.resist runs only above zero charge, so this element is never cleared here. At
			// zero it retains instead, and the hit ends: the spread waits for the mechanic's release.
			if (GetCharge() > 0)
				result = base.resist(activator);

			else if (GetCharge() == 0)
			{
				viewInterface.onElementBeforeSpread(toElementData());
				retain();
			}
		}
		return result;
	}

	public void SetSpreadQuantity(int value)
	{
		// The property returns a copy of the struct, so the copy is changed and then written back.
		var quantity = spreadQuantity;
		quantity.SetValue(value);
		spreadQuantity = quantity;
	}

	public int GetSpreadQuantity()
	{
		return spreadQuantity;
	}

	protected struct SpreadQuantity
	{
		public readonly int MAX;

		private int value;

		public SpreadQuantity(int maxValue)
		{
			MAX = Math.Max(1, maxValue);
			value = MAX;
		}

		public void SetValue(int value)
		{
			// Kept within 1..MAX. For example, with MAX 3, SetValue(0) gives 1 and SetValue(7)
			// gives 3.
			this.value = Math.Max(1, Math.Min(value, MAX));
		}

		public static implicit operator int(SpreadQuantity spreadQuantity)
		{
			return spreadQuantity.value;
		}
	}
}
