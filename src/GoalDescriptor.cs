/*
 * Value type naming a goal by element type, color and charge, with field-by-field equality and a
 * matching IEqualityComparer; color and charge default to zero when omitted.
 */
using System.Collections.Generic;

public struct GoalDescriptor
{
	public ElementType elementType;
	public int elementColor;
	public int charge;

	public GoalDescriptor(ElementType elementType, int elementColor = 0, int initialCharge = 0)
	{
		this.elementType = elementType;
		this.elementColor = elementColor;
		this.charge = initialCharge;
	}

	public override int GetHashCode()
	{
		// Shifts bind before XOR: charge 1 and color 3 give ((4^3)<<2) = 28, which is then XORed
		// with the type's hash.
		return ((charge << 2 ^ elementColor) << 2 ^ elementType.GetHashCode());
	}

	public override bool Equals(object obj)
	{
		// A value of any other type, or null, is never equal.
		return (obj is GoalDescriptor) && (this == (GoalDescriptor)obj);
	}

	public bool Equals(GoalDescriptor goalDescriptor)
	{
		return (elementType == goalDescriptor.elementType) && (elementColor == goalDescriptor.elementColor) && (charge == goalDescriptor.charge);
	}

	public static bool operator ==(GoalDescriptor a, GoalDescriptor b) 
	{
		if (((object)a == null) || ((object)b == null))
			return false;
		return a.Equals(b);
	}
	public static bool operator !=(GoalDescriptor a, GoalDescriptor b) 
		{ 
			return !(a == b); 
		}
}

/// <summary>
/// Routes to the typed Equals and the struct's own GetHashCode, so both stay consistent with ==.
/// </summary>
public struct GoalDescriptorComparer : IEqualityComparer<GoalDescriptor>
{
	public bool Equals(GoalDescriptor x, GoalDescriptor y)
	{
		return x.Equals(y);
	}

	public int GetHashCode(GoalDescriptor obj)
	{
		return obj.GetHashCode();
	}
}
