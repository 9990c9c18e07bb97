/*
 * On exit, hits the activator's holder cell with the booster in a single step.
 */
using System.Collections;

public sealed class HDHummerHandBoosterCommand : HDHandBoosterCommand
{
    protected override IEnumerator OnExit()
    {
        grid.HitCell(activator.Holder, booster);
        yield return null;
    }
}
