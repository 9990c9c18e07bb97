/*
 * Booster button preset to the pre-level extra moves booster type.
 */
using UnityEngine;

public sealed class PreLevelExtraMovesButtonView : BoosterButtonView
{
    public PreLevelExtraMovesButtonView() : base(BoosterType.PRE_LEVEL_EXTRA_MOVES) {}
}
