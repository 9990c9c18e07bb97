/*
 * Holds a grid's row and column counts with lists of cell and element data, and tells whether any
 * listed cell lies above a given position. The constructor copies any given sequences into new
 * lists. A null sequence becomes an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridData
{
    public int rowCount;
    public int columnCount;

    public List<CellData> cells;
    public List<ElementData> elements;

    public GridData(int rowCount = 0, int columnCount = 0, IEnumerable<ElementData> elements = null, IEnumerable<CellData> cells = null)
    {
        this.rowCount = rowCount;
        this.columnCount = columnCount;
        this.elements = elements != null ? new List<ElementData>(elements) : new List<ElementData>();
        this.cells = cells != null ? new List<CellData>(cells) : new List<CellData>();
    }

    /// <summary>
    /// Steps from rc by subtracting Vector2.up on each pass until row is no longer above zero.
    /// Returns false as soon as any listed cell matches a visited point, and true otherwise. A cell
    /// at row 0 gets true at once. Each step scans the whole cells list.
    /// </summary>
    public bool IsTheTopMostCell(CellRC rc)
    {
        CellRC anotherCellPoint = rc;
        bool existOnTopmostAxis = false;
        while (anotherCellPoint.row > 0)
        {
            anotherCellPoint = (CellRC)((Vector2)anotherCellPoint - Vector2.up);

            bool inceptionFound = false;
            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i].rc == anotherCellPoint)
                {
                    inceptionFound = true;
                    break;
                }
            }

            if (inceptionFound)
            {
                existOnTopmostAxis = true;
                break;
            }
        }

        if (!existOnTopmostAxis)
        {
            return true;
        }

        return false;
    }
}
