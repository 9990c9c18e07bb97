/// <summary>
/// Pairs the tokens of the two elements in a swap.
/// </summary>
public struct ElementSwapData
{
    public Token origin;
    public Token destination;

    public ElementSwapData(Token origin, Token destination)
    {
        this.origin = origin;
        this.destination = destination;
    }
}
