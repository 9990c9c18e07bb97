using System.Collections.Generic;
using Xunit;

public class TokenTests
{
    [Fact]
    public void Token_UniqueAndDefaultInvalid()
    {
        Token a = Token.create();
        Token b = Token.create();
        Assert.True(a.isValid());
        Assert.True(b.isValid());
        Assert.True(a != b);
        Assert.False(a.Equals(b));
        Assert.Equal(2, new HashSet<Token>(new TokenComparer()) { a, b, a }.Count);

        Assert.False(default(Token).isValid());
        Assert.False(Token.invalid.isValid());
        Assert.True(default(Token) == Token.invalid);

        Token c = a;
        c.invalidate();
        Assert.False(c.isValid());
        Assert.True(c == Token.invalid);
        Assert.True(a.isValid());
    }
}
