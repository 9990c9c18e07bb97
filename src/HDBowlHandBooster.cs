/*
 * Hand booster of type BOWL whose command is injected under the BOWL binding key.
 */
using strange.extensions.injector;

public sealed class HDBowlHandBooster : HandBoosterAbstract
{
    [Inject(BoosterType.BOWL)]
    public override BoosterCommand booster { get; set; } 

    public HDBowlHandBooster() : base(BoosterType.BOWL) { }
}
