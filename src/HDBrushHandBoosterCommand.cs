/*
 * On enter, collects passive elements in rings around the activator cell and makes them active,
 * queuing one list per distance. On exit, it releases the rings nearest first, waiting 0.14 s
 * before each. It spreads grass from the activator cell and hits every element in the ring.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class HDBrushHandBoosterCommand : HDHandBoosterCommand
{
    /// <summary>
    /// One entry per distance, starting with the activator's own ring. Filled in OnEnter and
    /// drained in OnExit.
    /// </summary>
    private Queue<ElementList> elementRanges;

    /// <summary>
    /// A supplied cell takes precedence over the activator's own RC.
    /// </summary>
    protected override CellRC TransformActivatorCell(CellRC? rc = null)
    {
        if (rc.HasValue)
        {
            return rc.Value;
        }
        return base.TransformActivatorCell(rc);
    }

    protected override bool OnEnter()
    {
        bool result = base.OnEnter();
        if (result)
        {
            ElementActivity elementActivity = elementActivityList.Create("Brush Hand Booster");

            elementRanges = new Queue<ElementList>(11);

            int count = 0;

            ElementList list = new ElementList(4);
            if (activator != null && activator.IsPassive())
            {
                activator.SetElementActive();

                elementActivity.Add(activator);
                list.Add(activator);
                count++;
            }
            elementRanges.Enqueue(list);

            // Distances run from 1 while below either the row or the column count, so the reach is
            // max(RowCount, ColumnCount) - 1. For example, a 9x7 grid gives rounds 1 to 8. Empty
            // rings are still queued.
            for (int round = 1; round < grid.RowCount || round < grid.ColumnCount; round++)
            {
                list = new ElementList(4);
                foreach (Vector2 dir in Grid.Directions)
                {
                    // Each direction is scaled by the round. At round 3 this probes three cells
                    // away along every direction in Grid.Directions.
                    IElement element = grid.getTopElement((CellRC)((Vector2)activatorCell + dir * round));
                    if (element != null && element.IsPassive())
                    {
                        element.SetElementActive();
                        elementActivity.Add(element);
                        list.Add(element);
                        count++;
                    }
                }
                elementRanges.Enqueue(list);
            }

            // Enter succeeds only if at least one element was made active, even though the base
            // check already passed.
            result = count > 0;
        }

        return result;
    }

    protected override IEnumerator OnExit()
    {
        while (elementRanges.Any())
        {
            ElementList elements = elementRanges.Dequeue();
            // The pause comes before each ring, including the first. Empty rings also cost a
            // pause.
            yield return new WaitForSeconds(0.14f);
            grid.SpreadGrass(activatorCell, elements);
            grid.HitActiveElements(elements, booster);
        }
    }
}
