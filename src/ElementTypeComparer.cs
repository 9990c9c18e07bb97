/*
 * Equality comparer for ElementType that compares with == and hashes by the enum's integer value.
 */
using System.Collections.Generic;

public struct ElementTypeComparer : IEqualityComparer<ElementType>
{
    public bool Equals(ElementType x, ElementType y)
    {
        return x == y;
    }

    public int GetHashCode(ElementType obj)
    {
        return (int)obj;
    }
}
