/*
 * Refills the match grid after elements are removed. Each Execute only queues a request, and a
 * coroutine started after injection serves at most one request per frame. A pass hits pending
 * matches, lets every column's elements drop into the holes below, fills each column from its top
 * cell with placeholder spawns, then lets elements roll diagonally, recording each move as route
 * points in elementRouteMap. Placeholders are then swapped for real elements that form no match,
 * and all routed elements start moving. If no route was recorded, release is tried instead:
 * tutorial, win, out of moves, shuffle or a swap hint.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
public sealed class GridCompleteCommand : MatchGameCommand {
	private const ElementLayer TOP = ElementLayer.TOP;

    [Inject]
    public GameOverCommand gameOverCommand { get; set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }

    [Inject]
    public GridShuffleCommand gridShuffleCommand { get; set; }

    [Inject]
    public LevelLogService levelLogService { get; set; }

    [Inject]
    public ElementActivityList elementActivityList { get; set; }

    /// <summary>
    /// Supplies the placeholders that SpawnElement places; an instance that isn't an ElementSpawn
    /// casts to null and ends the fill of that column.
    /// </summary>
    [Inject(ElementType.NONE)]
    public strange.extensions.pool.api.IPool elementSpawnPool { get; set; }

    [Inject]
    public ElementRouteMap elementRouteMap { get; set; }

    /// <summary>
    /// Columns still to scan in AlghorytmFillUpColumn, popped last-in-first-out, so a column pushed
    /// back after a move is rescanned before the columns that are still waiting.
    /// </summary>
    private Stack<int> columnsToComplete = new Stack<int>(11);
    /// <summary>
    /// Placeholders spawned per column in the current pass, indexed by column; sets how far above
    /// the top cell each new spawn's first route point lies.
    /// </summary>
    private List<int> spawnCountByColumn = new List<int>(11);
    private CellRC rc = new CellRC(0, 0);

    /// <summary>
    /// Total placeholders spawned this pass; zero skips UpgradeSpawns.
    /// </summary>
    private int spawnCount = 0;
    /// <summary>
    /// Pending Execute calls, consumed one per frame by routine.
    /// </summary>
    private int gridCompleteRequests = 0;
    /// <summary>
    /// Handle of the running out-of-moves watchdog, kept so ForceGridRelease(false) can stop it.
    /// </summary>
    private Coroutine gridReleaseEffortCoroutine = null;

    [PostConstruct]
    public override void OnPostConstruct()
    {
        base.OnPostConstruct();
        // The request loop runs for this object's lifetime; Execute only counts requests, so
        // nothing is processed without this coroutine.
        StartCoroutine(routine());
    }

    public override void Execute()
    {
        // Requests are counted rather than handled here, so several calls in one frame are served
        // over the following frames, one per frame.
        gridCompleteRequests++;
    }

    private IEnumerator routine()
	{
        while(true)
        {
            // Yielding before the check means at most one request is served per frame.
            yield return null;
            if (gridCompleteRequests == 0)
                continue;
            gridCompleteRequests--;
            grid.HitAllMatches();
            grid.clearSpawnableMechanics();
            // CompleteColumns returns false both when nothing needed to move and when routes from
            // an earlier pass are still in elementRouteMap; either way release is tried, and it
            // acts only on an idle, enabled grid.
            if (CompleteColumns())
            {
                grid.ResetElementFlyerTargets();
                if (spawnCount > 0)
                {
                    UpgradeSpawns();
                }
                StartMovingElements();
            }
            else
            {
                grid.ReleaseAllMechanics();
                ReleaseGrid();
            }
        }
	}

    private void UpgradeSpawns()
    {
        // One random value is shared by every spawn in this pass.
        float rnd = UnityEngine.Random.Range(0.0f, 1.0f);
        for (int k=0, kk = elementRouteMap.Count(); k< kk; k++)
        {
            ElementRouteMap.ElementRouteData data = elementRouteMap.getElementRoute(k);
            var item = data.element as ElementSpawn;
            if (item == null)
                continue;
            // Candidates are retried until one forms no match at the placeholder's position; after
            // the first, each comes from createSimpleElement(ElementColor.NONE) instead of
            // grid.Spawn.
            IElement element = grid.Spawn(SpawningBorder.TOP, rnd, item.RC);
            do
            {
                if(element == null)
                    element = elementCreator.createSimpleElement(ElementColor.NONE);
                if (grid.HasMatches(element, item))
                {
                    grid.DeleteElement(element);
                    element = null;
                }
            } while (element == null);

            // The holder is read before the placeholder is deleted so the real element lands in
            // the same cell, and the route data is repointed so it follows the placeholder's
            // recorded path.
            CellHolder itemHolder = item.Holder;
            grid.DeleteElement(item);
            grid.setElement(element, itemHolder);
            element.SetElementActive();
            data.element = element;
            HDBonusRoomBeanCounter.instance.TryPushBean(element);
        }
    }

	private void StartMovingElements()
	{
        ElementActivity activity = elementActivityList.Create("GridCompleteCommand");
        for (int k= 0, kk=elementRouteMap.Count(); k< kk; k++)
        {
            ElementRouteMap.ElementRouteData data = elementRouteMap.getElementRoute(k);
            if (data.element != null)
            {
                activity.Add(data.element);
                data.element.SetElementActive();
            }
        }
		viewInterface.onElementMoved(false);
	}

    private void EnsureElementRoutes()
    {
        // k advances only when the entry is kept, since removing an entry shifts the next one into
        // index k.
        int k = 0;
        while(k< elementRouteMap.Count())
        {
            ElementRouteMap.ElementRouteData data = elementRouteMap.getElementRoute(k);
            if (!grid.ContainsElement(data.element))
            {
                elementRouteMap.RemoveElementRouteAt(k);
            }
            else
            {
                k++;
            }
        }
    }

	private void ReleaseGrid(bool force = false)
	{
	    // Parsed as (idle && enabled) || force, so force skips both checks.
	    if (grid.IsIdle() && grid.IsEnabled() || force)
	    {
            // Stops any watchdog before an outcome is decided.
            ForceGridRelease(false);

			if (viewInterface.hasTutorial())
			    viewInterface.showTutorial();

            // The objective is checked before moves, so clearing it with the last move counts as a
            // win.
            if (HDGlobal.LevelConfig.Objective.checkOnCleared()) {
                gameOverCommand.Execute(GameResult.WIN);
                return;
            }
            if (player.Moves == 0) {
                gameOverCommand.Execute(GameResult.OUT_OF_MOVES);
                return;
            }
            // With no possible swap left, the grid is shuffled instead of a hint being shown.
            ElementMatches match = grid.randomCandidateMatches();
            if (!match.Success) {
                gridShuffleCommand.Execute();
                return;
            }

            if (!viewInterface.isTutorialActivated()) {
                viewInterface.OnElementSwapHinted(match.ConvertAll<Token>((e) => e.Token));
            }
	    }
	}

    private bool CompleteColumns()
    {
        // Routes left from an unfinished earlier pass block a new fill.
        if (elementRouteMap.Count() > 0)
            return false;
        EnsureElementRoutes();
        spawnCount = 0;
        spawnCountByColumn.Clear();
        rc.column = 0;
        // Starts one row above the bottom, since a bottom-row element has no row below to fall
        // into; columns are walked from 0 until hasCell fails, adding one counter each so
        // spawnCountByColumn indexes match column numbers.
        rc.row = grid.RowCount - 2;
        while (grid.hasCell(rc))
        {
            spawnCountByColumn.Add(0);
            FillUpColumn(rc);
            rc.column++;
        }
        // The second pass also allows diagonal rolls; straight falls are still tried first for
        // each element.
        AlghorytmFillUpColumn();
        AlghorytmFillUpColumn(true);

        // True when any element, placeholder or real, got a route this pass.
        return elementRouteMap.Count() > 0;
    }

    private void AlghorytmFillUpColumn(bool rollElement = false)
    {
        // Columns are scanned top-down from row 0; any move refills the column and pushes it back,
        // so the loop ends only when a full scan of every queued column moves nothing.
        InitColumnsToComplete();
        while (columnsToComplete.Any())
        {
            rc.column = columnsToComplete.Pop();
            rc.row = 0;

            while (grid.hasCell(rc))
            {
                IElement element = grid.getTopElement(rc);
                if (element != null)
                {
                    if (GravitateElement(element))
                    {
                        FillUpColumn(rc);
                        columnsToComplete.Push(rc.column);
                        break;
                    }

                    if (rollElement && RollElement(element))
                    {
                        FillUpColumn(rc);
                        GravitateElement(element);
                        if(!columnsToComplete.Contains(element.RC.column))
                            columnsToComplete.Push(element.RC.column);
                        columnsToComplete.Push(rc.column);
                        // Mirror of the element's new column on the other side of rc.column: a
                        // roll from column 3 into column 4 gives 3 + 3 - 4 = 2. It is pushed only
                        // if it exists and isn't already queued.
                        var otherSideColumn = rc.column + rc.column - element.RC.column;
                        if (grid.hasColumn(otherSideColumn) && !columnsToComplete.Contains(otherSideColumn))
                            columnsToComplete.Push(otherSideColumn);
                        break;
                    }
                }
                rc.row++;
            }
        }
    }

    private void InitColumnsToComplete()
    {
        columnsToComplete.Clear();
        // Pushed from the last column down so column 0 is popped first; the loop stops at the
        // first index hasColumn rejects.
        for(int column = grid.ColumnCount -1; grid.hasColumn(column); column--)
        {
            columnsToComplete.Push(column);
        }
    }

    private void FallDownColumnElements(CellRC bottomCell)
    {
        IElement element = null;
        // Walks upward from bottomCell, letting each cell's top element fall; for an empty cell
        // GravitateElement gets null and returns false, because null fails FindBottomHole's type
        // check.
        CellRC rc = bottomCell;
        while (grid.hasCell(rc))
        {
            element = grid.getTopElement(rc);
            GravitateElement(element);
            rc.row--;
        }
    }

    private void FillUpColumn(CellRC bottomRC)
    {
        FallDownColumnElements(bottomRC);
        // Spawns at the column's top cell repeatedly: each placeholder that falls frees the top
        // cell for another, and the loop ends once one stays put, the cell is missing or the pool
        // gives no placeholder.
        CellHolder cellHolder = grid.GetColumnTopCell(bottomRC.column);
        IElement element = null;
        do
        {
            element = SpawnElement(cellHolder);
        } while (element!=null);
    }

    private bool GravitateElement(IElement element)
    {
        bool result = false;

        // Targets the lowest reachable empty cell, not just the cell one row down.
        CellHolder? holder = FindBottomHole(element);
        if (holder.HasValue)
            result = MoveElement(element, holder.Value);

        return result;
    }

    private bool RollElement(IElement element)
    {
        bool result = false;
        if (element is IElementMovable)
        {
            bool found = false;
            CellHolder cellHolder = element.Holder;
            // Finds the first existing cell below the element; a roll is tried only when that cell
            // is occupied, so any rows passed on the way have no cells.
            while (grid.hasRow(cellHolder.rc.row += 1))
            {
                if (grid.getCell(cellHolder.rc) != null)
                {
                    found = grid.getElement(cellHolder) != null;
                    break;
                }
            }

            if (found)
            {
                CellHolder prevStep = element.Holder;
                // Walks down from the element's row toward the blocking cell, trying at each step
                // the cell diagonally below-right, then below-left, in the element's layer; the
                // first empty one is taken. Example: an element at row 2 blocked at row 5 tries
                // target rows 3, 4 and 5.
                while (!result && prevStep.rc.row < cellHolder.rc.row)
                {
                    var candidateCell = grid.getCell(prevStep.rc.row + 1, prevStep.rc.column + 1);
                    if (candidateCell != null && grid.getElement(candidateCell.RC, element.Layer) == null)
                    {
                        if (prevStep.rc.row == element.Holder.rc.row)
                        {
                            result = MoveElement(element, new CellHolder(candidateCell.RC, element.Layer));
                        }
                        else
                        {
                            // Starting below the element's own row, the route first goes straight
                            // down to prevStep, then diagonally.
                            result = MoveElement(element, new CellHolder(candidateCell.RC, element.Layer), prevStep);
                        }
                    }
                    else
                    {
                        candidateCell = grid.getCell(prevStep.rc.row + 1, prevStep.rc.column - 1);
                        if (candidateCell != null && grid.getElement(candidateCell.RC, element.Layer) == null)
                        {
                            if (prevStep.rc.row == element.Holder.rc.row)
                            {
                                result = MoveElement(element, new CellHolder(candidateCell.RC, element.Layer));
                            }
                            else
                            {
                                result = MoveElement(element, new CellHolder(candidateCell.RC, element.Layer), prevStep);
                            }
                        }
                    }
                    prevStep.rc.row++;
                }
            }
        }
        return result;
    }

	private IElement SpawnElement(CellHolder cellHolder)
	{
		IElement element = null;
		if (grid.hasCell(cellHolder.rc) && grid.getElement(cellHolder) == null)
		{
            element = elementSpawnPool.GetInstance() as ElementSpawn;
            if (element != null)
            {
                element.SetElementActive();
                grid.setElement(element, cellHolder);
                CellHolder holder = element.Holder;
                // The first route point lies above the top cell, one row higher for each earlier
                // spawn in this column: with the top cell at row 0, the first spawn starts from
                // row -1 and the second from row -2, so they don't share a start point.
                holder.rc.row -= ++spawnCountByColumn[cellHolder.rc.column];
                spawnCount++;
                elementRouteMap.addRoutePoint(element, holder);
                // If the placeholder can't fall, a second point at its cell gives its route an
                // end.
                if (!GravitateElement(element))
                    elementRouteMap.addRoutePoint(element, element.Holder);
            }
		}
		return element;
	}

    private bool MoveElement(IElement element, CellHolder endHolder, CellHolder? via = null)
    {
        bool result = false;
        if (element != null && grid.hasCell(element.RC))
        {
            // A non-passive element moves only if it already has a route in this pass.
            if(element.IsPassive() || elementRouteMap.Contains(element))
            {
                if (grid.moveElement(element, endHolder))
                {
                    element.SetElementActive();
                    // The via point is recorded before the end point so the path bends there.
                    if (via != null && via.Value.IsValid())
                        elementRouteMap.addRoutePoint(element, via.Value);
                    elementRouteMap.addRoutePoint(element, element.Holder);
                    result = true;
                }
            }
        }
        return result;
    }

    private CellHolder? FindBottomHole(IElement element)
    {
        CellHolder? holder = null;
        if (element is IElementMovable)
        {
            CellHolder elementHolder = element.Holder;
            // Walks down the rows, skipping missing cells and remembering the last empty one,
            // until it meets an occupied cell or the grid edge. Example: element at row 1, row 2
            // empty, row 3 no cell, row 4 empty, row 5 occupied gives row 4.
            while (grid.hasRow(elementHolder.rc.row += 1))
            {
                if (grid.getCell(elementHolder.rc) != null)
                {
                    if (grid.getElement(elementHolder.rc, element.Layer) == null)
                        holder = elementHolder;
                    else
                        break;
                }
            }
        }
        return holder;
    }

    /// <summary>
    /// This is a heuristic. If there is no activity in the grid for some time, force release the grid.
    /// </summary>
    public void ForceGridRelease(bool force = true)
    {
		// false stops the watchdog; true starts one only when the player has no moves left.
		if (!force)
		{
			if (gridReleaseEffortCoroutine != null)
			{
				StopCoroutine(gridReleaseEffortCoroutine);
				gridReleaseEffortCoroutine = null;
			}
		}
		else if (player.Moves == 0)
		{
			gridReleaseEffortCoroutine = StartCoroutine(CoroutineGridReleaseEffort());
		}
    }

	private IEnumerator CoroutineGridReleaseEffort()
    {
        float passedSeconds = 0f;
        int lastActivityCount = grid.ActivityReferenceCount;
        float t = 0f;
        float delta = 0.1f;

        // Samples ActivityReferenceCount every 0.1 s; t grows while the count stays the same and
        // resets on any change, so the loop ends after 3 s (about 30 samples) without change.
        while (t < 3f)
        {
            yield return new WaitForSeconds(delta);
            int activityCount = grid.ActivityReferenceCount;
            t = activityCount == lastActivityCount ? t + delta : 0f;
            lastActivityCount = activityCount;
            passedSeconds += delta;
        }
        // A successful ReleaseGrid calls ForceGridRelease(false), which stops this coroutine, so
        // the later tries run only while release keeps failing; the last try is forced.
        ReleaseGrid();
        yield return new WaitForSeconds(1f);
        passedSeconds++;
        ReleaseGrid();
        yield return null;
        ReleaseGrid(force : true);
	}
}
