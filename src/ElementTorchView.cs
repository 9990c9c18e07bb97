/*
 * Shows a torch whose flame particle objects are on only at charge 0, and which turns them off
 * before the inherited destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class ElementTorchView : ElementViewAbstract {
    [SerializeField] public Image skin;
    public ParticleSystem[] psFlames;

    private void ResetView(ElementData elementData) {
        // A missing skin or a negative charge leaves the flames as they are; any positive charge
        // hides them.
        if (skin != null && elementData.charge >= 0) {
            if (elementData.charge == 0) {
                for (int i = 0; i < psFlames.Length; i++) {
                    psFlames[i].gameObject.SetActive(true);
                }
            }
            else {
                for (int i = 0; i < psFlames.Length; i++) {
                    psFlames[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public override void init(ElementData elementData) {
        base.init(elementData);
        ResetView(elementData);
    }

    public override void onChanged(ElementData elementData) {
        // The flames are updated before the base change handling, while init does the base setup
        // first.
        ResetView(elementData);
        base.onChanged(elementData);
    }

    public override void startDestroying() {
        for (int i = 0; i < psFlames.Length; i++) {
            psFlames[i].gameObject.SetActive(false);
        }
        base.startDestroying();
    }

}
