/*
 * Plain element with no behaviour of its own beyond ElementSimpleAbstract, taken from the SIMPLE
 * pool.
 */
using strange.extensions.pool.api;
public sealed class ElementSimple : ElementSimpleAbstract
{
    [Inject((int)ElementType.SIMPLE)]
    public override IPool elementPool { get; set; }
    
    public ElementSimple() : base(ElementType.SIMPLE)
	{
	}
}
