using System;

/// <summary>
/// Names one element or goal. create() hands out a new id on every call; default(Token), invalid
/// and an invalidated token hold 0 and are not valid.
/// </summary>
public struct Token : IEquatable<Token>
{
    public static readonly Token invalid = default(Token);

    private static long lastId;

    private long id;

    public static Token create()
    {
        return new Token { id = ++lastId };
    }

    public bool isValid()
    {
        return id != 0;
    }

    public void invalidate()
    {
        id = 0;
    }

    public bool Equals(Token other)
    {
        return id == other.id;
    }

    public override bool Equals(object obj)
    {
        return obj is Token && Equals((Token)obj);
    }

    public override int GetHashCode()
    {
        return id.GetHashCode();
    }

    public static bool operator ==(Token a, Token b)
    {
        return a.id == b.id;
    }

    public static bool operator !=(Token a, Token b)
    {
        return a.id != b.id;
    }
}
