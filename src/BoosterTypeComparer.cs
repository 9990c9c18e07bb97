/*
 * Equality comparer for BoosterType: plain enum equality, with the underlying integer as hash.
 */
using UnityEngine;
using System.Collections.Generic;

public struct BoosterTypeComparer : IEqualityComparer<BoosterType>
{
    public bool Equals(BoosterType x, BoosterType y)
    {
        return x == y;
    }


    public int GetHashCode(BoosterType obj)
    {
        return (int)obj;
    }
}
