/*
 * Sinker element whose pool and sinker mechanic are both injected under the SINKER_SNAIL key.
 */
using strange.extensions.pool.api;
public sealed class ElementSinkerSnail : ElementSinkerAbstract
{
    [Inject((int)ElementType.SINKER_SNAIL)]
    public override IPool elementPool { get; set; }
    
    [Inject((int)ElementType.SINKER_SNAIL)]
    public override MechanicSinker mechanic {get;set;}
    
    public ElementSinkerSnail() : base(ElementType.SINKER_SNAIL)
    {
    }
}
