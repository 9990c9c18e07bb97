/*
 * Booster button preset to the pre-level stripe bombs booster type.
 */
using UnityEngine;

public sealed class PreLevelBoosterStripeBombButtonView : BoosterButtonView
{
    public PreLevelBoosterStripeBombButtonView() : base(BoosterType.PRE_LEVEL_STRIPE_BOMBS) {}
}
