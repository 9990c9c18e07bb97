/*
 * Steel cage view that only runs the inherited retain-view destroy behaviour.
 */
using UnityEngine;

public sealed class ElementSteelCageView : ElementRetainAbstractView {
    public override void startDestroying() {
        base.startDestroying();
    }
}
