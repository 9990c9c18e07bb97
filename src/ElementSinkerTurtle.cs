/*
 * Sinker element whose pool and sinker mechanic are both injected under the SINKER_TURTLE key.
 */
using strange.extensions.pool.api;
public sealed class ElementSinkerTurtle : ElementSinkerAbstract
{
    [Inject((int)ElementType.SINKER_TURTLE)]
    public override IPool elementPool { get; set; }
    
    [Inject((int)ElementType.SINKER_TURTLE)]
    public override MechanicSinker mechanic {get;set;}
    
    public ElementSinkerTurtle() : base(ElementType.SINKER_TURTLE)
    {
    }
}
