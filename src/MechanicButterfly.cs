/*
 * Butterfly mechanic spawning at the bottom border. On release, it first routes existing
 * butterflies toward lower row indices, then spawns new ones in bottom cells. It marks every
 * routed element active and tells the view about the moves. clear sends off butterflies that rest
 * in their column's top cell without having moved this turn. movedButterflies is shared between
 * these steps and is emptied at each retain.
 */
using strange.extensions.injector;
using ElementRouteData = ElementRouteMap.ElementRouteData;

public sealed class MechanicButterfly : MechanicSpawnableAbstract
{
    [Inject]
    public ElementRouteMap elementRouteMap { get; set; }

    [Inject]
    public ElementActivityList elementActivityList { get; set; }

    /// <summary>
    /// Butterflies routed during the current turn. They cannot quit until the next turn.
    /// </summary>
    private ElementList movedButterflies = new ElementList();
    
    public MechanicButterfly() : base(ElementType.BUTTERFLY, SpawningBorder.BOTTOM)
    {
    }

    /// <summary>
    /// Creates through the base, then has the creator apply the color. NONE is passed by the
    /// parameterless overload.
    /// </summary>
    public IElement createElement(ElementColor color)
    {
        IElement element = base.createElement();
        elementCreator.EnsureElementColor(element, color);
        return element;
    }

    public override IElement createElement()
    {
        return createElement(ElementColor.NONE);
    }

    /// <summary>
    /// A butterfly quits only when it did not move this turn, is still on the grid and sits in its
    /// column's top cell.
    /// </summary>
    private bool CheckElementOnQuit(IElement element)
    {
        bool result = false;
        if (!movedButterflies.Contains(element) && grid.ContainsElement(element))
        {
            CellHolder topCell = grid.GetColumnTopCell(element.RC.column);
            result = element.Holder == topCell;
        }
        return result;
    }

    public override void clear()
    {
        var byeElements = new ElementList();

        int idx = 0;
        // After RemoveAt, idx is not advanced, so the element that shifted into that index is
        // checked next.
        while (idx < Elements.Count)
        {
            IElement element = Elements[idx];
            if (CheckElementOnQuit(element))
            {
                byeElements.Add(element);
                Elements.RemoveAt(idx);
                continue;
            }
            idx++;
        }

        if (byeElements.Count > 0)
        {
            foreach (IElement element in byeElements)
            {
                // Each departing butterfly is made active, taken off the grid and flown away in
                // the view.
                element.SetElementActive();
                grid.RemoveElement(element);
                viewInterface.FlyAwayElement(element.Token);
            }
            byeElements.Clear();
        }
    }

    /// <summary>
    /// Starts a new turn with no moved butterflies. It retains only if the base agrees and there
    /// are butterflies on the board or a concurrent spawn limit above zero.
    /// </summary>
    protected override bool onRetain()
    {
        movedButterflies.Clear();
        return base.onRetain() && (Elements.Count > 0 || getConcurrentLimit() > 0);
    }

    private void SpawnElements()
    {
        // One random ratio is drawn per pass and shared by all columns.
        float ratio = UnityEngine.Random.Range(0f, 1f);
        for (int columnCount = grid.ColumnCount, column = 0; column < columnCount; column++)
        {
            if (IsColumnSpawnable(column))
            {
                IElement spawnedElement = null;
                CellHolder bottomCell = grid.GetColumnBottomCell(column);

                IElement foundElement = grid.getElement(bottomCell);
                // A column takes a spawn only when its bottom cell is empty or holds a replaceable
                // element.
                bool allowEmptyCell = foundElement == null
                    || grid.AssertReplaceableElement(foundElement);

                if (allowEmptyCell)
                {
                    // Repeats until a spawn makes no match or Spawn returns null. An empty cell
                    // gets the candidate placed before its match check, while an occupied one is
                    // checked against the found element.
                    while (spawnedElement == null)
                    {
                        spawnedElement = Spawn(bottomCell.rc, ratio);
                        if (spawnedElement == null)
                        {
                            break;
                        }

                        bool canSpawn = false;
                        if (foundElement != null)
                        {
                            canSpawn = grid.HasMatches(spawnedElement, foundElement);
                        }
                        else
                        {
                            grid.setElement(spawnedElement, bottomCell);
                            canSpawn = grid.HasMatches(spawnedElement, null);
                        }

                        if (canSpawn)
                        {
                            grid.RemoveElement(spawnedElement);
                            spawnedElement = null;
                        }
                    }
                }

                // A replaced element is removed from the grid, the view and the route map before
                // the new one takes its cell.
                if (spawnedElement != null)
                {
                    if (foundElement != null)
                    {
                        grid.RemoveElement(foundElement);
                        viewInterface.DeleteElement(foundElement.Token);
                        elementRouteMap.RemoveElementRoute(foundElement);

                        grid.setElement(spawnedElement, bottomCell);
                    }

                    // Adds a route point with the row raised by one, then the bottom cell itself.
                    CellHolder topRouteCell = bottomCell;
                    topRouteCell.rc.row++;
                    elementRouteMap.addRoutePoint(spawnedElement, topRouteCell);

                    elementRouteMap.addRoutePoint(spawnedElement, bottomCell);
                }
            }
        }
    }

    private void MoveElements()
    {
        // The count is read once. Only ElementButterfly instances are routed.
        for (int elementsCount = Elements.Count, i = 0; i < elementsCount; i++)
        {
            var butterfly = Elements[i] as ElementButterfly;
            if (butterfly != null && TryRouteElement(butterfly))
            {
                movedButterflies.Add(butterfly);
            }
        }
    }

    protected override void onRelease()
    {
        base.onRelease();
        // Moving before spawning keeps butterflies that spawn in this release from also being
        // routed in it.
        MoveElements();
        SpawnElements();

        // Any element with a route entry is made active. The view is notified once if any exist.
        bool movesExist = false;
        for (int routesCount = elementRouteMap.Count(), i = 0; i < routesCount; i++)
        {
            ElementRouteData data = elementRouteMap.getElementRoute(i);
            if (data.element != null)
            {
                data.element.SetElementActive();
                movesExist = true;
            }
        }

        if (movesExist)
        {
            viewInterface.onElementMoved(false);
        }
    }

    private bool TryRouteElement(IElement butterfly)
    {
        bool moved = false;
        if (grid.ContainsElement(butterfly))
        {
            // Starts at RC.up and lowers the row index each pass, skipping null cells, until a
            // step succeeds or the grid has no cell there.
            CellRC rc = butterfly.RC.up;
            while (!moved && grid.hasCell(rc))
            {
                var cell = grid.getCell(rc);
                if (cell != null)
                {
                    IElement element = grid.getElement(cell.RC, butterfly.Layer);
                    if (element == null)
                    {
                        moved = grid.moveElement(butterfly, new CellHolder(rc, butterfly.Layer));
                        if (moved)
                        {
                            elementRouteMap.addRoutePoint(butterfly);
                        }
                    }
                    else if (element is IElementMovable)
                    {
                        // A movable element in the way changes places with the butterfly, and both
                        // get route points.
                        moved = grid.swapElement(butterfly, element);
                        if (moved)
                        {
                            elementRouteMap.addRoutePoint(butterfly);
                            elementRouteMap.addRoutePoint(element);
                        }
                    }
                    else
                    {
                        // An element that cannot be moved ends the search. The butterfly stays put
                        // but records a route point and counts as moved.
                        elementRouteMap.addRoutePoint(butterfly);
                        moved = true;
                    }
                }
                rc.row--;
            }
        }
        return moved;
    }
}
