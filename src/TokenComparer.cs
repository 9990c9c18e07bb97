using System.Collections.Generic;

/// <summary>
/// Compares and hashes Token by its id, like ElementTypeComparer.
/// </summary>
public struct TokenComparer : IEqualityComparer<Token>
{
    public bool Equals(Token x, Token y)
    {
        return x == y;
    }

    public int GetHashCode(Token obj)
    {
        return obj.GetHashCode();
    }
}
