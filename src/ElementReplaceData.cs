/// <summary>
/// Carries a replaced element's token and its replacement's data to the view; the element-based
/// constructor reads both, using default values for a null element.
/// </summary>
public struct ElementReplaceData
{
    public Token source;
    public ElementData destination;

    public ElementReplaceData(Token source, ElementData replacement)
    {
        this.source = source;
        this.destination = replacement;
    }

    public ElementReplaceData(IElement source, IElement replacement)
    {
        this.source = source == null ? default(Token) : source.Token;
        this.destination = replacement == null ? default(ElementData) : replacement.toElementData();
    }
}
