/*
 * Builds one board cell's visuals from its CellData. The background shows unless the cell is a
 * hole, and a border shows on each side of a non-hole cell whose has...Hole flag for that side is
 * set. Outer corners need the cell solid plus both adjacent side flags and the diagonal flag set.
 * Inner corners need both adjacent side flags clear and the diagonal flag set. After toggling, the
 * background and all eight corners can be moved under shared dump transforms, so they no longer
 * sit under the cell in the hierarchy.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public sealed class HDCellView : View
{
    [SerializeField] private GameObject back;
    [SerializeField] private GameObject topBorder;
    [SerializeField] private GameObject bottomBorder;
    [SerializeField] private GameObject leftBorder;
    [SerializeField] private GameObject rightBorder;

    [SerializeField] private GameObject topLeftOuterCorner;
    [SerializeField] private GameObject topRightOuterCorner;
    [SerializeField] private GameObject bottomLeftOuterCorner;
    [SerializeField] private GameObject bottomRightOuterCorner;

    [SerializeField] private GameObject topLeftInnerCorner;
    [SerializeField] private GameObject topRightInnerCorner;
    [SerializeField] private GameObject bottomLeftInnerCorner;
    [SerializeField] private GameObject bottomRightInnerCorner;

    public void init(CellData cellData, Transform backDump, Transform cornerDump)
    {
        if (gameObject != null)
        {
            // Scale is reset to one before any piece is toggled or moved.
            gameObject.transform.localScale = Vector3.one;
        }

        bool isHole = cellData.isHole;

        back.SetActive(!isHole);

        // Borders never show on a hole cell itself.
        topBorder.SetActive(cellData.hasTopHole && !cellData.isHole);
        bottomBorder.SetActive(cellData.hasBottomHole && !cellData.isHole);
        leftBorder.SetActive(cellData.hasLeftHole && !cellData.isHole);
        rightBorder.SetActive(cellData.hasRightHole && !cellData.isHole);

        // TOP-LEFT OUTER CORNER: (HOLE) -> (TOP) or (LEFT) -> -> (TOP & LEFT)
        ShowCorner(topLeftOuterCorner, !isHole && cellData.hasTopHole && cellData.hasLeftHole && cellData.hasTopLeftHole);

        // TOP-RIGHT OUTER CORNER: (HOLE) -> (TOP) or (RIGHT) -> (TOP & RIGHT)
        ShowCorner(topRightOuterCorner, !isHole && cellData.hasTopHole && cellData.hasRightHole && cellData.hasTopRightHole);

        // BOTTOM-LEFT OUTER CORNER: (HOLE) -> (BOTTOM) or (LEFT) -> (BOTTOM & LEFT)
        ShowCorner(bottomLeftOuterCorner, !isHole && cellData.hasBottomHole && cellData.hasLeftHole && cellData.hasBottomLeftHole);

        // BOTTOM-RIGHT OUTER CORNER: (HOLE) -> (BOTTOM) or (RIGHT) -> (BOTTOM & RIGHT)
        ShowCorner(bottomRightOuterCorner, !isHole && cellData.hasBottomHole && cellData.hasRightHole && cellData.hasBottomRightHole);

        // Inner corners skip the isHole check, so a hole cell with top and left flags clear and
        // the top-left flag set still shows its top-left inner corner.
        ShowCorner(topLeftInnerCorner, !cellData.hasTopHole && !cellData.hasLeftHole && cellData.hasTopLeftHole);
        ShowCorner(topRightInnerCorner, !cellData.hasTopHole && !cellData.hasRightHole && cellData.hasTopRightHole);
        ShowCorner(bottomLeftInnerCorner, !cellData.hasBottomHole && !cellData.hasLeftHole && cellData.hasBottomLeftHole);
        ShowCorner(bottomRightInnerCorner, !cellData.hasBottomHole && !cellData.hasRightHole && cellData.hasBottomRightHole);

        // When backDump is null, the background stays under the cell.
        if (backDump != null && back != null)
        {
            back.transform.SetParent(backDump);
        }

        // Corners are moved only after their active state is set, so hidden corners move too and
        // stay hidden under cornerDump.
        if (cornerDump != null)
        {
            topLeftOuterCorner.transform.SetParent(cornerDump);
            topRightOuterCorner.transform.SetParent(cornerDump);
            bottomLeftOuterCorner.transform.SetParent(cornerDump);
            bottomRightOuterCorner.transform.SetParent(cornerDump);

            topLeftInnerCorner.transform.SetParent(cornerDump);
            topRightInnerCorner.transform.SetParent(cornerDump);
            bottomLeftInnerCorner.transform.SetParent(cornerDump);
            bottomRightInnerCorner.transform.SetParent(cornerDump);
        }
    }

    private void ShowCorner(GameObject corner, bool value)
    {
        corner.SetActive(value);
    }
}
