/// <summary>
/// Value keys that name an element by type, color and charge, plus equality comparers for
/// descriptors and for ElementLayer, whose hash is the enum's integer value. Two descriptors are
/// equal when all three fields are equal. The hash shifts charge left two bits, XORs color, shifts
/// two bits again and XORs the type's hash. For example, charge 1, color 2 and a type hashing to 5
/// give ((4 ^ 2) &lt;&lt; 2) ^ 5 = 24 ^ 5 = 29.
/// </summary>
public struct ElementDescriptor
{
    public ElementType type;
    public int color;
    public int charge;

    public ElementDescriptor(ElementType type, int color = 0, int initialCharge = 0)
    {
        this.type   = type;
        this.color  = color;
        this.charge = initialCharge;
    }

    public override int GetHashCode()
    {
        return (((charge << 2) ^ color) << 2) ^ type.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return (obj is ElementDescriptor) && (this == (ElementDescriptor)obj);
    }

    public bool Equals(ElementDescriptor elementDescriptor)
    {
        return (this.type == elementDescriptor.type) &&
               (this.color == elementDescriptor.color) &&
               (this.charge == elementDescriptor.charge);
    }

    public static bool operator ==(ElementDescriptor a, ElementDescriptor b)
    {
        if((object)a == null || (object)b == null)
          return false;

        return a.Equals(b);
    }

    public static bool operator !=(ElementDescriptor a, ElementDescriptor b)
    {
        return !(a == b);
    }
}

public struct ElementDescriptorComparer : System.Collections.Generic.IEqualityComparer<ElementDescriptor>
{
    public bool Equals(ElementDescriptor x, ElementDescriptor y)
    {
        return x.Equals(y);
    }

    public int GetHashCode(ElementDescriptor obj)
    {
        return obj.GetHashCode();
    }
}

public struct ElementLayerComparer : System.Collections.Generic.IEqualityComparer<ElementLayer>
{
    public bool Equals(ElementLayer x, ElementLayer y)
    {
        return x == y;
    }

    public int GetHashCode(ElementLayer obj)
    {
        return (int)obj;
    }
}
