/*
 * Hand booster of type HUMMER whose command is injected under the HUMMER binding key.
 */
using strange.extensions.injector;

public sealed class HDHummerHandBooster : HandBoosterAbstract
{
    [Inject(BoosterType.HUMMER)]
    public override BoosterCommand booster { get; set; }
    
    public HDHummerHandBooster() : base(BoosterType.HUMMER) { }
}
