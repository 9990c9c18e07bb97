/*
 * Booster button preset to the pre-level super colors booster type.
 */
using UnityEngine;

public sealed class PreLevelBoosterSuperColorButtonView : BoosterButtonView
{
    public PreLevelBoosterSuperColorButtonView() : base(BoosterType.PRE_LEVEL_SUPER_COLORS) {}
}
