/*
 * Shows the grass tile's corner decorations by reading the element's charge as a set of KnitSide
 * flags and switching on the two corner objects that touch each flagged side. The same update runs
 * after the base setup in init and after the base update in onChanged.
 */
using UnityEngine;

public sealed class ElementSpreadingGrassView : ElementViewAbstract {
    [SerializeField] private GameObject cornerTL;
    [SerializeField] private GameObject cornerTR;
    [SerializeField] private GameObject cornerBL;
    [SerializeField] private GameObject cornerBR;

    public override void init(ElementData elementData) {
        base.init(elementData);
        updateCornersOnSide((ElementSpreadingGrass.KnitSide)elementData.charge);
    }

    public override void onChanged(ElementData elementData) {
        base.onChanged(elementData);
        updateCornersOnSide((ElementSpreadingGrass.KnitSide)elementData.charge);
    }

    /// <summary>
    /// Each flagged side turns on both corners on that side, and corners shared by two sides are
    /// just set twice. For example, TOP|LEFT turns on TL, TR and BL, and leaves BR as it was. This
    /// method only activates corners, so a side flag that is cleared does not hide anything here.
    /// </summary>
    private void updateCornersOnSide(ElementSpreadingGrass.KnitSide knitSide) {
        if ((knitSide & ElementSpreadingGrass.KnitSide.TOP) != 0) {
            cornerTL.SetActive(true);
            cornerTR.SetActive(true);
        }
        if ((knitSide & ElementSpreadingGrass.KnitSide.BOTTOM) != 0) {
            cornerBL.SetActive(true);
            cornerBR.SetActive(true);
        }
        if ((knitSide & ElementSpreadingGrass.KnitSide.LEFT) != 0) {
            cornerTL.SetActive(true);
            cornerBL.SetActive(true);
        }
        if ((knitSide & ElementSpreadingGrass.KnitSide.RIGHT) != 0) {
            cornerTR.SetActive(true);
            cornerBR.SetActive(true);
        }
    }
}
