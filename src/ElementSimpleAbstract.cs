/// <summary>
/// Combines the colorable element base with IElementMovable and adds no members.
/// </summary>
public abstract class ElementSimpleAbstract : ElementColorableAbstract, IElementMovable
{
    public ElementSimpleAbstract(ElementType type) : base(type)
    {
    }
}
