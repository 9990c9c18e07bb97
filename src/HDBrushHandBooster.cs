/*
 * Hand booster of type BRUSH whose command is injected under the BRUSH binding key.
 */
using strange.extensions.injector;

public sealed class HDBrushHandBooster : HandBoosterAbstract
{
    [Inject(BoosterType.BRUSH)]
    public override BoosterCommand booster { get; set; }

    public HDBrushHandBooster() : base(BoosterType.BRUSH) { }
}
