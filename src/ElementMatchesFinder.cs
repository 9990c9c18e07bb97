/*
 * Finds groups of matching elements on the grid and labels each group with a shape. FindAll visits
 * every top element, or only the given elements, which then also form a filter; each matchable
 * element not already in a reported group seeds Find. Find floods through grid.VisitNextElement
 * over neighbours that match the seed, setting one bit per found cell in per-row and per-column
 * int masks. BuildMatchCombination then reads runs of set bits from those masks to choose a
 * horizontal, vertical, L, T or square group that contains the seed. The masks, queue, visited
 * list and result buffer are fields reused from call to call.
 */
using strange.extensions.pool.api;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class ElementMatchesFinder : ElementVisitorInterface
{
	[Inject] public Grid grid { get; set; }

    private const int DBL_MATCH = 2;
    private const int MATCH_3 = 3;
    private const int MATCH_FOUR = 4;

    private bool hasFilter;
    private ElementList filter;
    /// <summary>
    /// Elements already in a reported group during the current FindAll; they are not used as seeds
    /// again, and OnComplete clears the list.
    /// </summary>
    private ElementList matchedElements;
    private List<ElementMatches> elementMatchesList;
    /// <summary>
    /// Single buffer that Find fills and returns; the next Find clears it, so VisitElement stores a
    /// Copy.
    /// </summary>
    private ElementMatches elementMatches;

    private Queue<IElement> matchingQueue;
    private ElementList visitedElements;
    /// <summary>
    /// Bit c of rowElements[r], and bit r of columnElements[c], is set when the cell at row r,
    /// column c joined the current flood.
    /// </summary>
    private int[] rowElements;
    private int[] columnElements;

    public ElementMatchesFinder()
    {
        filter = new ElementList();
        matchedElements = new ElementList(99);
        elementMatches = new ElementMatches();
        matchingQueue = new Queue<IElement>(5);
        visitedElements = new ElementList(20);
    }

    public List<ElementMatches> FindAll(ElementList elementList = null)
    {
        OnBegin();
        if (elementList == null)
        {
        	SetFilter();
        	grid.TopElementsAccept(this);
        }
        else
        {
        	SetFilter(elementList);
        	foreach (var element in elementList)
        	{
        		if (element != null)
        			element.Accept(this);
        	}
        }
        OnComplete();
        return elementMatchesList;
    }

    private void OnBegin()
    {
        elementMatchesList = new List<ElementMatches>(10);
    }

    private void OnComplete ()
    {
        SetFilter();
        matchedElements.Clear();
    }

    void ElementVisitorInterface.VisitElement(IElement element)
    {
        if (element is IElementMatchable && !matchedElements.Contains(element))
        {
            var elementMatches = Find(element);
            if (elementMatches != null && elementMatches.Success)
            {
                elementMatchesList.Add(elementMatches.Copy());
                matchedElements.AddRange(elementMatches);
            }
            else if (filter.Any())
            {
            	// With a filter, a seed that forms no group is still reported alone, labelled
            	// VERTICAL.
            	elementMatches = new ElementMatches{element};
            	elementMatches.Shape = MatchShape.VERTICAL;
            	elementMatchesList.Add(elementMatches);
            	matchedElements.Add(element);
            }
        }
    }

    private void SetFilter(ElementList elementList = null)
    {
        filter.Clear();
        hasFilter = elementList != null && elementList.Any();
        if(hasFilter)
        {
	        filter.AddRange(elementList);
        }
    }

    public ElementMatches Find(IElement pattern)
    {
        rowElements = new int[grid.RowCount];
        columnElements = new int[grid.ColumnCount];
        rowElements[pattern.RC.row] |= 1 << pattern.RC.column;
        columnElements[pattern.RC.column] |= 1 << pattern.RC.row;
        var elementMatchCount = 1;

        matchingQueue.Enqueue(pattern);
        visitedElements.Clear();
        while(matchingQueue.Any())
        {
            var element = matchingQueue.Dequeue();
            visitedElements.Add(element);

            // A neighbour joins once: it must be matchable, inside the filter when there is one,
            // neither visited nor queued, and it must match the seed itself rather than the
            // element it touches, so the flood collects one connected patch of the seed's kind.
            grid.VisitNextElement(element.RC, (IElement e) =>
            {
                var matches = e as IElementMatchable;
                if (matches != null)
                {
                    if(!filter.Any() || filter.Contains(e))
                    {
                        if (!visitedElements.Contains(e) && !matchingQueue.Contains(e) && matches.Matches(pattern) != null)
                        {
                            rowElements[e.RC.row] |= 1 << e.RC.column;
                            columnElements[e.RC.column] |= 1 << e.RC.row;
                            matchingQueue.Enqueue(e);
                            elementMatchCount++;
                        }
                    }
                }
                return false;
            });
        }

        elementMatches.Clear();
        // A patch of one or two cells cannot hold a run of three or a 2x2 square, so the buffer
        // comes back empty.
        if (elementMatchCount >= 3)
            BuildMatchCombination(pattern);

        return elementMatches;
    }

    /// <summary>
    /// Stops at the first run of three or more counting up from bit 0, and returns its length and
    /// lowest bit, or length 0 at position 0 when there is none.
    /// </summary>
    private int FindMatch3(int value, out int foundPosition)
    {
        var pos = 0;
        var len = 0;
        FindAllMatches(3, value, (int p, int l) =>
        {
            pos = p;
            len = l;
            return false;
        });
        foundPosition = pos;
        return len;
    }

    /// <summary>
    /// Slides a window of minLength bits (0b111 for three, 0b11 otherwise) up from bit 0; each
    /// further full window lengthens the open run, so n consecutive set bits report length n at
    /// their lowest bit. For example, 0b0011100 with minLength 3 reports position 2, length 3. A
    /// run still open when the bits run out is reported after the loop.
    /// </summary>
    private void FindAllMatches(int minLength, int value, Func<int, int, bool> match)
    {
        var position = 0;
        var length = 0;
        int extractMask = (minLength == MATCH_3) ? 0x7 : 0x3;
        var continu = (value > 0);
        var shift = 0;
        for(var bits = value; continu && bits > 0; bits >>= 1)
        {
            if ((bits & extractMask) == extractMask)
            {
                if (length == 0)
                {
                    position = shift;
                    length = minLength;
                }
                else
                {
                    length++;
                }
            }
            else if (length > 0)
            {
                continu = match(position, length);
                position = length = 0;
            }
            shift++;
        }
        if (length > 0)
        {
            match(position, length);
        }
    }

    private void BuildMatchCombination(IElement pattern)
    {
        var rc = pattern.RC;
        // rc is a local copy of the seed's cell; its column becomes the start of the first run of
        // three in the seed's row.
        var hLength = FindMatch3(rowElements[rc.row], out rc.column);
        if(hLength > 0)
        {
            grid.GetTopRowElements(rc, hLength, elementMatches);
            // The row's first run can lie away from the seed, for example columns 0 to 2 with the
            // seed in column 6; that run is then dropped and hLength reset.
            if (elementMatches.Contains(pattern))
                elementMatches.Shape = MatchShape.HORIZONTAL;
            else
            {
                elementMatches.Clear();
                hLength = 0;
            }
        }
        // Otherwise take the first run of three in any other row, from row 0 upward, that spans
        // the pattern's column.
        if(!elementMatches.Any()) // Trouve un element dans la ligne
        {
            // rc is reused, so after a hit it holds that run's row and start column for the column
            // scan and shape test below.
            rc = new CellRC(0, 0);
            var rowsCountTemp = rowElements.Length;
            while(rc.row < rowsCountTemp)
            {
                if (rc.row != pattern.RC.row)
                {
                    hLength = FindMatch3(rowElements[rc.row], out rc.column);
                    if (hLength > 0 && rc.column <= pattern.RC.column && pattern.RC.column < rc.column + hLength)
                    {
                        grid.GetTopRowElements(rc, hLength, elementMatches);
                        elementMatches.Shape = MatchShape.HORIZONTAL;
                        break;
                    }
                    // A run left aside is not the horizontal run that the column scan below reads.
                    rc.column = hLength = 0;
                }
                rc.row++;
            }
        }

        var vCount = 0;
        CellRC vRC = new CellRC(0, pattern.RC.column);
        if(!elementMatches.Any())
        {
            vCount = FindMatch3(columnElements[vRC.column], out vRC.row);
            if(vCount > 0)
            {
                grid.GetTopColumnElements(vRC, vCount, elementMatches);
                if (elementMatches.Contains(pattern))
                    elementMatches.Shape = MatchShape.VERTICAL;
                else
                {
                    elementMatches.Clear();
                    vCount = 0;
                }
            }
        }
        if(vCount == 0)
        {
            // Scan the columns within the horizontal run's span when there is one, otherwise every
            // column. With a horizontal run, the shape is TEE_SHAPE when only one of the two runs has
            // the other at one of its ends, else L_SHAPE; without one it is VERTICAL.
            vRC = new CellRC(0, rc.column);
            var columnCountTemp2 = (hLength > 0) ?
                rc.column + hLength : columnElements.Length;
            while(vRC.column < columnCountTemp2)
            {
                vCount = FindMatch3(columnElements[vRC.column], out vRC.row);
                if(vCount > 0)
                {
                    grid.GetTopColumnElements(vRC, vCount, elementMatches);
                    // Take a horizontal run at row 2, columns 1 to 3. A vertical run in column 1,
                    // rows 2 to 4, touches the horizontal's end and starts at its row, giving
                    // L_SHAPE. A vertical in column 2, rows 2 to 4, is at neither end of the
                    // horizontal while the horizontal sits at the vertical's end, giving
                    // TEE_SHAPE.
                    elementMatches.Shape = (hLength != 0) ?
                        (((vRC.column == rc.column || rc.column + hLength - 1 == vRC.column)
                            || !(rc.row == vRC.row || vRC.row + vCount - 1 == rc.row))
                            && ((rc.row == vRC.row || vRC.row + vCount -1 == rc.row)
                                || !(vRC.column == rc.column || rc.column + hLength -1 == vRC.column))) ?
                        MatchShape.L_SHAPE  :  MatchShape.TEE_SHAPE  : MatchShape.VERTICAL;
                    break;
                }
                vRC.column++;
            }
        }
        // A group reached through another row or column may leave the seed out; it is then
        // dropped.
        if(elementMatches.Any() && !elementMatches.Contains(pattern))
        {
            elementMatches.Clear();
        }

        // Results of three or fewer cells, empty ones included, are checked for a 2x2 square,
        // which replaces them.
        if(elementMatches.Count() <= 3)
        {
            var isLookingForRows = true;
            for(var r1 = 0; isLookingForRows && r1 + 1 < rowElements.Length; r1++)
            {
                FindAllMatches(DBL_MATCH, rowElements[r1], (int r1_col, int r1_len) =>
                {
                    var r2 = r1 + 1;
                    FindAllMatches(DBL_MATCH, rowElements[r2], (int r2_col, int r2_len) =>
                    {
                        // Runs in adjacent rows overlap by two or more columns when they start
                        // together, or when one starts inside the other with two cells to spare;
                        // c1 is the overlap's left column. For example, columns 3 to 5 above
                        // columns 4 to 5: 4 > 3 and 4 + 2 <= 3 + 3, so c1 = 4.
                        var c1 = r1_col == r2_col ? r1_col :
                            (r2_col > r1_col && r2_col + 2 <= r1_col + r1_len) ? r2_col :
                            (r1_col > r2_col && r1_col + 2 <= r2_col + r2_len) ? r1_col : -1;
                        if (c1 >= 0)
                        {
                            // Clearing the flag makes every callback return false, which stops all
                            // scans after the first square.
                            isLookingForRows = false;
                            elementMatches.Clear();
                            // The whole row runs are added, not just the overlap, so two runs of
                            // three give a square of six cells before any columns are added.
                            grid.GetTopRowElements(new CellRC(r1, r1_col), r1_len, elementMatches);
                            grid.GetTopRowElements(new CellRC(r2, r2_col), r2_len, elementMatches);
                            elementMatches.Shape = MatchShape.SQUARE;

                            var isLookingForColumns = true;
                            FindAllMatches(DBL_MATCH, columnElements[c1], (int c1_row, int c1_len) =>
                            {
                                var c2 = c1 + 1;
                                FindAllMatches(DBL_MATCH, columnElements[c2], (int c2_row, int c2_len) =>
                                {
                                    // Column runs through c1 and c1 + 1 are added only when both
                                    // span rows r1 and r2; the first such pair ends the column
                                    // search.
                                    if (c1_row <= r1 && c1_row + c1_len - 1 >= r2 && c2_row <= r1 && c2_row + c2_len - 1 >= r2)
                                    {
                                        grid.GetTopColumnElements(new CellRC(c1_row, c1), c1_len, elementMatches);
                                        grid.GetTopColumnElements(new CellRC(c2_row, c2), c2_len, elementMatches);
                                        isLookingForColumns = false;
                                    }
                                    return isLookingForColumns;
                                });
                                return isLookingForColumns;
                            });
                        }
                        return isLookingForRows;
                    });
                    return isLookingForRows;
                });
            }
        }
        
        if(elementMatches.Any() && !elementMatches.Contains(pattern))
        {
            elementMatches.Clear();
        }
    }
}
