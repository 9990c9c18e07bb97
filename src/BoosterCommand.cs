/*
 * Resolves booster activations on the match grid. activate dispatches on the booster's type, and
 * when the activator is itself a live booster the pair becomes a combined pattern: cross,
 * asterisk, sun, bold cross or bold square. Each pattern is a list of cell positions built by the
 * Get*Cells helpers. PrepareHitElements then marks the passive top elements on those cells active
 * and records them in an ElementActivity; the boosters are cleared, grass is spread from them, and
 * grid.HitActiveElements applies the hits, either at once or from a view effect's callback. Flyers
 * instead pick goal targets through FindFlyerTargets and hit them from animation callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class BoosterCommand : MatchGameCommand
{
    /// <summary>
    /// Injected; not called in this class, but BoosterCommandSuperColor uses it to create
    /// replacement boosters and pick colours.
    /// </summary>
    [Inject] public ElementCreator elementCreator { get; set; }
    /// <summary>
    /// Injected factory for ElementActivity records; each hit path creates one, adds the elements
    /// it touches and then passes it to CollectEmpty.
    /// </summary>
    [Inject] public ElementActivityList elementActivityList { get; set; }

    public BoosterCommand()
	{
        
    }


    /// <summary>
    /// Picks the cell an effect centres on, in priority order: the booster's own cell if it is an
    /// element on a grid cell, else the activator's cell, else defaultEpicenter unless it is
    /// Undefined. Returns CellRC.Undefined when none applies, so callers may receive it. Example: a
    /// booster whose RC is not a grid cell, with no activator and defaultEpicenter (3,4), centres
    /// on (3,4).
    /// </summary>
    protected CellRC getEpicenter(IBoostable booster, IElement activator, CellRC? defaultEpicenter = null)
    {
        IElement elementBooster = booster as IElement;

        CellRC? epicenter = null;
        if (elementBooster != null && grid.hasCell(elementBooster.RC))
        {
            epicenter = elementBooster.RC;
        }
        else if (activator != null && grid.hasCell(activator.RC))
        {
            epicenter = activator.RC;
        }
        else if (defaultEpicenter.HasValue && defaultEpicenter.Value != CellRC.Undefined)
        {
            epicenter = defaultEpicenter;
        }

        if (epicenter == null)
        {
            return CellRC.Undefined;
        }

        return epicenter.Value;
    }


    /// <summary>
    /// Entry point that routes on the booster's own type. rc is only a fallback centre for
    /// getEpicenter and is not forwarded to the flyer path. Types without a case here, such as
    /// SUPER_COLOR, do nothing in this class; BoosterCommandSuperColor overrides this method.
    /// </summary>
    public virtual void activate(IBoostable booster, IElement activator = null, CellRC? rc = null)
    {
        switch (booster.BoosterType)
        {
            case BoosterType.STRIPE_VERTICAL:
                ActivateStripeVertical(booster, activator, rc);
                break;
            case BoosterType.STRIPE_HORIZONTAL:
                ActivateStripeHorizontal(booster, activator, rc);
                break;
            case BoosterType.DIAGONALS:
                ActivateDiagonalsBooster(booster, activator, rc);
                break;
            case BoosterType.SQUARE:
                ActivateSquareBooster(booster, activator, rc);
                break;
            case BoosterType.FLYER:
                ActivateFlyerBooster(booster, activator);
                break;
        }
    }


    /// <summary>
    /// A vertical stripe hits its column unless the activator is itself a live booster; in that
    /// case the pair is resolved as a combination and the plain column hit is skipped.
    /// </summary>
    private void ActivateStripeVertical(IBoostable booster, IElement activator, CellRC? defaultEpicenter = null)
    {
        if (AssertBooster(activator) != null)
        {
            ActivateStripeByBooster(booster, activator);
            return;
        }

        CellRC epicenter = getEpicenter(booster, activator, defaultEpicenter);
        HitColumn(booster, epicenter);
    }


    /// <summary>
    /// Same as the vertical case, but hits the epicentre's row.
    /// </summary>
    private void ActivateStripeHorizontal(IBoostable booster, IElement activator, CellRC? defaultEpicenter = null)
    {
        if (AssertBooster(activator) != null)
        {
            ActivateStripeByBooster(booster, activator);
            return;
        }

        CellRC epicenter = getEpicenter(booster, activator, defaultEpicenter);
        HitRow(booster, epicenter);
    }


    /// <summary>
    /// Resolves a stripe combined with another booster. The roles swap: the activator's booster is
    /// passed as the first (booster) argument of the Hit* methods, so it is the hitter given to
    /// HitActiveElements. Stripe+stripe gives a cross, stripe+diagonals an asterisk, and
    /// stripe+square a three-wide bold cross. A super colour or flyer activator takes over the
    /// whole activation, with this stripe as its activator.
    /// </summary>
    private void ActivateStripeByBooster(IBoostable booster, IElement activator)
    {
        IBoostable activatorBooster = AssertBooster(activator);
        if (activatorBooster != null)
        {
            // No default epicentre is passed here, so only the two elements' cells are considered.
            CellRC epicenter = getEpicenter(booster, activator);
            switch (activatorBooster.BoosterType)
            {
                case BoosterType.STRIPE_VERTICAL:
                case BoosterType.STRIPE_HORIZONTAL:
                    HitCross(activatorBooster, booster, epicenter);
                    break;
                case BoosterType.DIAGONALS:
                    HitAsterisk(activatorBooster, booster, epicenter);
                    break;
                case BoosterType.SQUARE:
                    HitBoldCross(activatorBooster, booster, epicenter);
                    break;
                case BoosterType.SUPER_COLOR:
                    activatorBooster.activate(booster);
                    break;
                case BoosterType.FLYER:
                    ActivateFlyerBooster(activatorBooster, booster as IElement);
                    break;
            }
        }
    }


    /// <summary>
    /// Diagonals alone hit all four diagonal rays. Combined with a stripe or another diagonals
    /// booster it becomes an asterisk (row, column and both diagonals); with a square it becomes a
    /// sun (3x3 block plus diagonals). Super colour and flyer activators take over as in
    /// ActivateStripeByBooster.
    /// </summary>
    private void ActivateDiagonalsBooster(IBoostable booster, IElement activator, CellRC? defaultEpicenter = null)
    {
        // Unlike the stripe path, the epicentre is computed before the combination check and does
        // include defaultEpicenter.
        CellRC epicenter = getEpicenter(booster, activator, defaultEpicenter);

        IBoostable activatorBooster = AssertBooster(activator);
        if (activatorBooster != null)
        {
            switch (activatorBooster.BoosterType)
            {
                case BoosterType.STRIPE_HORIZONTAL:
                case BoosterType.STRIPE_VERTICAL:
                case BoosterType.DIAGONALS:
                    HitAsterisk(activatorBooster, booster, epicenter);
                    break;
                case BoosterType.SQUARE:
                    HitSun(activatorBooster, booster, epicenter);
                    break;
                case BoosterType.SUPER_COLOR:
                    activatorBooster.activate(booster);
                    break;
                case BoosterType.FLYER:
                    ActivateFlyerBooster(activatorBooster, booster as IElement);
                    break;
            }
        }
        else
        {
            HitDiagonals(booster, epicenter);
        }
    }


    /// <summary>
    /// A square alone hits the 3x3 block around its centre. With a stripe it becomes a bold cross,
    /// with diagonals a sun, and with another square a 5x5 bold square.
    /// </summary>
    private void ActivateSquareBooster(IBoostable booster, IElement activator, CellRC? defaultEpicenter = null)
    {
        CellRC epicenter = getEpicenter(booster, activator, defaultEpicenter);

        IBoostable activatorBooster = AssertBooster(activator);
        if (activatorBooster != null)
        {
            switch (activatorBooster.BoosterType)
            {
                case BoosterType.STRIPE_HORIZONTAL:
                case BoosterType.STRIPE_VERTICAL:
                    HitBoldCross(activatorBooster, booster, epicenter);
                    break;
                case BoosterType.DIAGONALS:
                    HitSun(activatorBooster, booster, epicenter);
                    break;
                case BoosterType.SQUARE:
                    HitBoldSquare(activatorBooster, booster, epicenter);
                    break;
                case BoosterType.SUPER_COLOR:
                    activatorBooster.activate(booster);
                    break;
                case BoosterType.FLYER:
                    ActivateFlyerBooster(activatorBooster, booster as IElement);
                    break;
            }
        }
        else
        {
            HitSquare(booster, epicenter);
        }
    }


    /// <summary>
    /// The 3x3 block's corner cells also lie on the diagonal rays, so the list holds them twice.
    /// PrepareHitElements only takes an element while IsPassive() holds, and then calls
    /// SetElementActive on it.
    /// </summary>
    private void HitSun(IBoostable booster, IBoostable activator, CellRC epicenter)
    {
        CellRCList cellsList = GetSquareCells(epicenter, 1);
        cellsList.AddRange(GetDiagonalCells(epicenter));

        // Elements are hit right away; the effects below are started afterwards with no callback,
        // so nothing waits on them.
        HitElements(cellsList, booster, activator);

        viewInterface.StripeEffect(epicenter, 45, null);
        viewInterface.StripeEffect(epicenter, 135, null);
        // The effect colour comes from the booster element itself, as in HitSquare: both boosters
        // have left the centre by now.
        viewInterface.SquareBombEffect(epicenter, (ElementColor)(booster as IElement).toElementData().color);
    }


    /// <summary>
    /// Hits every cell on the four diagonal rays from the epicentre at once (the epicentre itself
    /// is not in the list), then plays stripe effects at 45 and 135 degrees.
    /// </summary>
    private void HitDiagonals(IBoostable booster, CellRC epicenter)
    {
        CellRCList cellsList = GetDiagonalCells(epicenter);

        HitElements(cellsList, booster);

        viewInterface.StripeEffect(epicenter, 45, null);
        viewInterface.StripeEffect(epicenter, 135, null);
    }


    /// <summary>
    /// Hits the 3x3 block centred on the epicentre, centre included. GetSquareCells does not drop
    /// cells that lie outside the grid.
    /// </summary>
    private void HitSquare(IBoostable booster, CellRC epicenter)
    {
        CellRCList cellsList = GetSquareCells(epicenter, 1);

        HitElements(cellsList, booster);

        viewInterface.SquareBombEffect(epicenter, (ElementColor)(booster as IElement).toElementData().color);
    }


    /// <summary>
    /// Single vertical stripe: the booster is cleared straight away, but the hit waits for the
    /// 90-degree stripe effect's callback.
    /// </summary>
    private void HitColumn(IBoostable booster, CellRC epicenter)
    {
        CellRCList cellsList = GetColumnCells(epicenter.column);

        HitElementsWithStripeEffect(cellsList, booster, null, epicenter, 90);
    }


    /// <summary>
    /// 5x5 block (distance 2) for square+square: 25 cells when it lies fully inside the grid.
    /// </summary>
    private void HitBoldSquare(IBoostable booster, IBoostable activator, CellRC epicenter)
    {
        CellRCList cellsList = GetSquareCells(epicenter, 2);

        HitElements(cellsList, booster, activator);

        viewInterface.SquareBombBoldEffect(epicenter, (ElementColor)(booster as IElement).toElementData().color);
    }


    /// <summary>
    /// Three columns and three rows through the epicentre. Six stripe effects play: 0 degrees on
    /// the rows above, at and below the centre, and 90 degrees on the columns left of, at and right
    /// of it; neighbours that are not grid cells get no effect. The whole hit, including clearing
    /// both boosters, runs only in the callback of the centre 90-degree effect.
    /// </summary>
    private void HitBoldCross(IBoostable booster, IBoostable activator, CellRC epicenter)
    {
        // The central 3x3 block appears in both the column and row lists, so those cells are
        // listed twice.
        CellRCList cellsList = GetTriColumnCells(epicenter.column);
        cellsList.AddRange(GetTriRowCells(epicenter.row));

        if (grid.hasCell(epicenter.up))
        {
            viewInterface.StripeEffect(epicenter.up, 0, null);
        }

        viewInterface.StripeEffect(epicenter, 0, null);

        if (grid.hasCell(epicenter.down))
        {
            viewInterface.StripeEffect(epicenter.down, 0, null);
        }

        if (grid.hasCell(epicenter.left))
        {
            viewInterface.StripeEffect(epicenter.left, 90, null);
        }

        viewInterface.StripeEffect(epicenter, 90, () =>
        {
            HitElements(cellsList, booster, activator);
        });

        if (grid.hasCell(epicenter.right))
        {
            viewInterface.StripeEffect(epicenter.right, 90, null);
        }
    }


    /// <summary>
    /// Full row plus full column, with the epicentre cell listed twice. Unlike HitBoldCross, the
    /// targets are marked, grass is spread and both boosters are cleared before the effects start.
    /// Only the hit waits for the 90-degree effect's callback; the 0-degree effect has no callback.
    /// </summary>
    private void HitCross(IBoostable booster, IBoostable activator, CellRC epicenter)
    {
        CellRCList cellsList = GetRowCells(epicenter.row);
        cellsList.AddRange(GetColumnCells(epicenter.column));

        var elementActivity = elementActivityList.Create("Booster-HitCross");
        ElementList activeHitElements = PrepareHitElements(cellsList, elementActivity);
        grid.SpreadGrass(new IElement[] { booster as IElement, activator as IElement }, activeHitElements);

        clearBooster(booster, elementActivity, true);
        clearBooster(activator, elementActivity, true);

        viewInterface.StripeEffect(epicenter, 0, null);
        viewInterface.StripeEffect(epicenter, 90, () =>
        {
            grid.HitActiveElements(activeHitElements, booster);
        });

        // Runs right after the effects are started, not from the callback; the activity holds
        // whatever was added above.
        elementActivityList.CollectEmpty(elementActivity);
    }


    /// <summary>
    /// Row, column and both diagonals through the epicentre, hit at once. Four stripe effects at 0,
    /// 45, 90 and 135 degrees are started afterwards.
    /// </summary>
    private void HitAsterisk(IBoostable booster, IBoostable activator, CellRC epicenter)
    {
        CellRCList cellsList = GetRowCells(epicenter.row);
        cellsList.AddRange(GetDiagonalCells(epicenter));
        cellsList.AddRange(GetColumnCells(epicenter.column));

        HitElements(cellsList, booster, activator);

        viewInterface.StripeEffect(epicenter, 0, null);
        viewInterface.StripeEffect(epicenter, 45, null);
        viewInterface.StripeEffect(epicenter, 90, null);
        viewInterface.StripeEffect(epicenter, 135, null);
    }


    /// <summary>
    /// Single horizontal stripe with a 0-degree effect; same timing as HitColumn.
    /// </summary>
    private void HitRow(IBoostable booster, CellRC epicenter)
    {
        CellRCList cellsList = GetRowCells(epicenter.row);

        HitElementsWithStripeEffect(cellsList, booster, null, epicenter, 0);
    }


    /// <summary>
    /// Clears a booster element only while it is still active, sits on a grid cell and is held at
    /// the TOP layer; any other booster, a non-element IBoostable or null is ignored. The element
    /// is recorded in the activity before clear(visible) runs. StartFlyer and the rainbow path of
    /// HitColorElements pass visible false.
    /// </summary>
    protected void clearBooster(IBoostable boostableElement, ElementActivity activity = null, bool visible = true)
    {
        IElement element = boostableElement as IElement;
        if (element != null && element.IsActive() && grid.hasCell(element.Holder.rc) && element.Holder.layer == ElementLayer.TOP)
        {
            if (activity != null)
            {
                activity.Add(element);
            }

            element.clear(visible);
        }
    }


    /// <summary>
    /// Walks the four diagonal directions from cellRC one step at a time, adding cells until the
    /// first one that is not in the grid; the start cell is never added. A hole in the grid ends
    /// that ray even if cells exist beyond it. Example: from (0,0) on a grid with rows and columns
    /// 0 to 8, only the (+1,+1) ray yields cells, eight of them.
    /// </summary>
    private CellRCList GetDiagonalCells(CellRC cellRC)
    {
        CellRCList cellsList = new CellRCList(18);

        Vector2[] directions = new Vector2[] { new Vector2(-1, -1), new Vector2(1, 1), new Vector2(1, -1), new Vector2(-1, 1) };
        foreach(Vector2 dir in directions)
        {
            CellRC currentCell = (CellRC)((Vector2)cellRC + dir);
            while (grid.hasCell(currentCell))
            {
                cellsList.Add(currentCell);
                currentCell = (CellRC)((Vector2)currentCell + dir);
            }
        }

        return cellsList;
    }


    /// <summary>
    /// Walks down from row 0 while cells exist, so it stops at the first row missing from the grid
    /// and returns an empty list if row 0 is missing. SIDE_LENGTH only sets the initial capacity.
    /// </summary>
    protected CellRCList GetColumnCells(int column)
    {
        const int SIDE_LENGTH = 9;
        CellRCList cellsList = new CellRCList(SIDE_LENGTH);

        CellRC currentCell = new CellRC(0, column);
        while (grid.hasCell(currentCell))
        {
            cellsList.Add(currentCell);
            ++currentCell.row;
        }

        return cellsList;
    }


    /// <summary>
    /// Same walk along a row, starting at column 0.
    /// </summary>
    protected CellRCList GetRowCells(int row)
    {
        const int SIDE_LENGTH = 9;
        CellRCList cellsList = new CellRCList(SIDE_LENGTH);

        CellRC currentCell = new CellRC(row, 0);
        while (grid.hasCell(currentCell))
        {
            cellsList.Add(currentCell);
            ++currentCell.column;
        }

        return cellsList;
    }


    /// <summary>
    /// Concatenates columns column-1, column and column+1; each neighbour contributes whatever
    /// GetColumnCells finds for it.
    /// </summary>
    private CellRCList GetTriColumnCells(int column)
    {
        const int SIDE_LENGTH = 9;

        CellRCList cellsList = new CellRCList(3 * SIDE_LENGTH);
        for (int i = -1; i <= 1; ++i)
        {
            CellRCList list = GetColumnCells(column + i);
            cellsList.AddRange(list);
        }

        return cellsList;
    }


    /// <summary>
    /// Same for rows row-1 to row+1.
    /// </summary>
    private CellRCList GetTriRowCells(int row)
    {
        const int SIDE_LENGTH = 9;

        CellRCList cellsList = new CellRCList(3 * SIDE_LENGTH);
        for (int i = -1; i <= 1; ++i)
        {
            CellRCList list = GetRowCells(row + i);
            cellsList.AddRange(list);
        }

        return cellsList;
    }


    /// <summary>
    /// Returns every cell within distance steps on both axes, centre included, without checking the
    /// grid: distance 1 gives 3x3 = 9 cells, distance 2 gives 5x5 = 25. Both offsets run over the
    /// same range, so the result is the same whichever axis the Vector2 conversion maps each one
    /// to.
    /// </summary>
    private CellRCList GetSquareCells(CellRC cellRC, byte distance)
    {
        const int SIDE_LENGTH = 9;
        CellRCList cellsList = new CellRCList(SIDE_LENGTH);

        for (int shiftByRow = -distance; shiftByRow <= distance; ++shiftByRow)
        {
            for (int shiftByColumn = -distance; shiftByColumn <= distance; ++shiftByColumn)
            {
                CellRC cell = (CellRC)((Vector2)cellRC + new Vector2(shiftByRow, shiftByColumn));
                cellsList.Add(cell);
            }
        }

        return cellsList;
    }


    /// <summary>
    /// A flyer activated by any booster other than super colour launches carrying that booster (see
    /// StartFlyer); a super colour activator takes over instead. Without a live booster activator,
    /// the flyer launches alone.
    /// </summary>
    private void ActivateFlyerBooster(IBoostable flyer, IElement activator)
    {
        IBoostable activatorBoostable = AssertBooster(activator);
        if (activatorBoostable != null)
        {
            BoosterType boosterType = activatorBoostable.BoosterType;
            switch (boosterType)
            {
                case BoosterType.STRIPE_VERTICAL:
                case BoosterType.STRIPE_HORIZONTAL:
                case BoosterType.DIAGONALS:
                case BoosterType.SQUARE:
                case BoosterType.FLYER:
                    StartFlyer(flyer, activator);
                break;
                case BoosterType.SUPER_COLOR:
                    activatorBoostable.activate(flyer);
                break;
            }
        }
        else
        {
            StartFlyer(flyer);
        }
    }


    private void StartFlyer(IBoostable flyerBooster, IElement activator = null)
    {
        // The epicentre is read before clearBooster runs on the flyer.
        CellRC epicenter = getEpicenter(flyerBooster, activator);

        clearBooster(flyerBooster, null, false);
        IElement flyer = flyerBooster as IElement;

        bool boosterMustBeActivated = false;
        IBoostable activatorBoostable = activator as IBoostable;
        if (activatorBoostable != null)
        {
            clearBooster(activatorBoostable, null, false);
            // A carried booster of any type except another flyer is set off again at each target
            // cell.
            boosterMustBeActivated = !(activator is HDElementBoosterFlyer);
        }

        // Existing grid cells next to the epicentre along Grid.Directions; they are hit from the
        // first callback passed below.
        CellRCList cellsOfHitting = new CellRCList(4);
        foreach (Vector2 dir in Grid.Directions)
        {
            Grid.Cell cell = grid.getCell((CellRC)((Vector2)epicenter + dir));
            if (cell != null)
            {
                cellsOfHitting.Add(cell.RC);
            }
        }

        // Flyer plus flyer picks up to three targets; every other case picks one.
        int maxTargets = activatorBoostable != null && activatorBoostable is HDElementBoosterFlyer
            ? 3
            : 1;

        GridCellHolderList targets = new GridCellHolderList();
        // Both searches share targets. The first skips elements within two rows and columns of the
        // flyer's last cell; the second allows them and may fall back to any element. The second
        // returns at once if the first already reached maxTargets. Example: with maxTargets 1 and
        // a matching goal element three columns away, the first search takes it and the second
        // does nothing.
        FindFlyerTargets(maxTargets, flyer.LastHolder.rc, targets, true);
        FindFlyerTargets(maxTargets, flyer.LastHolder.rc, targets, false);

        // The activator's token is passed only when a booster activator exists; otherwise
        // Token.invalid is passed.
        viewInterface.AnimateBoosterFlyer(flyer.Token
            , activatorBoostable != null ? activator.Token : Token.invalid
            , targets
            , () =>
            {
                // Removes the carried booster element from the grid, then hits the prepared
                // neighbours with the flyer as the hitter.
                grid.RemoveElement(activatorBoostable as IElement);

                var elementActivity = elementActivityList.Create("Rocketship Near Hit");
                ElementList activeHitElements = PrepareHitElements(cellsOfHitting, elementActivity);
                grid.SpreadGrass(epicenter, activeHitElements);

                grid.HitActiveElements(activeHitElements, flyerBooster);
                elementActivityList.CollectEmpty(elementActivity);
            }
            , () =>
            {
                grid.RemoveElement(flyer);
            }
            , targetCell =>
            {
                // Called per target cell. The target's element is hit only if it is still passive
                // and on a grid cell, and grass is spread to it from the flyer's epicentre.
                IElement targetElement = grid.getElement(targetCell);
                if (targetElement != null && targetElement.IsPassive() && grid.hasCell(targetElement.RC))
                {
                    targetElement.SetElementActive();
                    grid.SpreadGrass(epicenter, new IElement[] { targetElement });
                    targetElement.hit(flyerBooster);
                }

                if (boosterMustBeActivated)
                {
                    // Fires the carried booster with the target cell as defaultEpicenter, which
                    // getEpicenter uses when neither the booster nor an activator sits on a grid
                    // cell; with a null activator, stripes take their plain single-line path.
                    activate(activatorBoostable, null, targetCell.rc);
                }
            }
        );
    }


    /// <summary>
    /// Adds cell holders to targets until it holds maxTargets, counting any already there. It runs
    /// four priority passes over the top elements: direct goal matches, indirect goal carriers,
    /// jelly chains guarding a goal element, and then, only when exceptAround is false, any
    /// element. Each chosen element gets SetFlyerTarget(true), and later passes and later calls
    /// skip flagged elements. Only goals from GetFlyerGoals with GetRest() above zero are used, in
    /// their listed order.
    /// </summary>
    private void FindFlyerTargets(int maxTargets, CellRC originRC, GridCellHolderList targets, bool exceptAround)
    {
        int targetCounter = targets.Count;
        if (targetCounter >= maxTargets)
        {
            return;
        }

        // Spreading-grass elements are never targets, so they are dropped first.
        List<IElement> topElements = grid.ListElements();

        for (int i = topElements.Count; --i >= 0;)
        {
            if (topElements[i] is ElementSpreadingGrass)
            {
                topElements.RemoveAt(i);
            }
        }

        // Drops elements within two rows and two columns of originRC, a 5x5 area.
        if (exceptAround)
        {
            for (int i = topElements.Count; --i >= 0;)
            {
                IElement element = topElements[i];
                if (Math.Abs(element.RC.row - originRC.row) <= 2 && Math.Abs(element.RC.column - originRC.column) <= 2)
                {
                    topElements.RemoveAt(i);
                }
            }
        }

        // Grass goals only pick a target when the flyer started on a cell with grass in the
        // SUBSTATE layer, and then only elements whose cell has nothing in that layer.
        bool hasSpreadingGrassAtSubstate = grid.getElement(originRC, ElementLayer.SUBSTATE) is ElementSpreadingGrass;

        foreach (var levelGoal in HDGlobal.LevelConfig.Objective.GetFlyerGoals())
        {
            if (targetCounter >= maxTargets)
            {
                break;
            }

            if (levelGoal.GetRest() <= 0)
            {
                continue;
            }

            ElementType elementType = levelGoal.ElementDescriptor.elementType;
            bool isLock = elementType == ElementType.BOOK;
            bool isLantern = elementType == ElementType.PAPER_LANTERN_LAMP;
            bool isBubble = elementType == ElementType.BUBBLE;
            bool isGrass = elementType == ElementType.SPREADING_GRASS;
            bool isSafeBoxRing = elementType == ElementType.SAFEBOX_RING;

            // The lists are walked backwards so RemoveAt(i) does not shift unvisited entries; the
            // loop also stops once maxTargets is reached.
            for (int i = topElements.Count; --i >= 0 && targetCounter < maxTargets;)
            {
                IElement element = topElements[i];
                if (element.IsFlyerTarget())
                {
                    continue;
                }

                var container = element.GetContainer();
                // Direct matches: bookshelves for book goals; lanterns and safe boxes only at
                // charge 0; elements inside a bubble for bubble goals; the grass rule above for
                // grass goals; otherwise whatever the goal's assert accepts. Safe-box-ring goals
                // can also pass through the generic assert test.
                if ((isLock && element is HDElementBookshelf)
                    || (isLantern && element is ElementPaperLanternLamp && (element as ElementPaperLanternLamp).GetCharge() == 0)
                    || (isBubble && container is ElementBubble)
                    || (isGrass && hasSpreadingGrassAtSubstate && grid.getElement(element.RC, ElementLayer.SUBSTATE) == null)
                    || (isSafeBoxRing && element is HDElementSafeBox && (element as HDElementSafeBox).GetCharge() == 0)
                    || (!isLock && !isLantern && !isBubble && !isGrass && levelGoal.assert(element.GoalDescriptor))
                    )
                {
                    element.SetFlyerTarget(true);

                    // CellHolder is a struct, so setting layer to TOP changes only the copy added
                    // to targets, not the element's own holder.
                    var cellHolder = element.Holder;
                    cellHolder.layer = ElementLayer.TOP;
                    targets.Add(cellHolder);
                    ++targetCounter;

                    topElements.RemoveAt(i);
                }
            }
        }

        foreach (var levelGoal in HDGlobal.LevelConfig.Objective.GetFlyerGoals())
        {
            if (targetCounter >= maxTargets)
            {
                break;
            }

            if (levelGoal.GetRest() <= 0)
            {
                continue;
            }

            ElementType elementType = levelGoal.ElementDescriptor.elementType;
            bool isCoco = elementType == ElementType.BLOCKER_COCOS;
            bool isBubble = elementType == ElementType.BUBBLE;
            bool isPaperLaternLamp = elementType == ElementType.PAPER_LANTERN_LAMP;
            bool isSafeBoxRing = elementType == ElementType.SAFEBOX_RING;

            for (int i = topElements.Count; --i >= 0 && targetCounter < maxTargets;)
            {
                IElement element = topElements[i];
                if (element.IsFlyerTarget())
                {
                    continue;
                }

                // Indirect carriers: surprise boxes for cocos goals, bubble sponges for bubble
                // goals, and lanterns or safe boxes at any charge.
                if ((isCoco && element is ElementSurpriseBox)
                    || (isBubble && element is ElementBubbleSponge)
                    || (isPaperLaternLamp && element is ElementPaperLanternLamp)
                    || (isSafeBoxRing && element is HDElementSafeBox))
                {
                    element.SetFlyerTarget(true);

                    var cellHolder = element.Holder;
                    cellHolder.layer = ElementLayer.TOP;
                    targets.Add(cellHolder);
                    ++targetCounter;

                    topElements.RemoveAt(i);
                }
            }
        }

        foreach (var levelGoal in HDGlobal.LevelConfig.Objective.GetFlyerGoals())
        {
            if (targetCounter >= maxTargets)
            {
                break;
            }

            if (levelGoal.GetRest() <= 0)
            {
                continue;
            }

            GoalDescriptor descriptor = levelGoal.ElementDescriptor;

            for (int i = topElements.Count; --i >= 0 && targetCounter < maxTargets;)
            {
                IElement element = topElements[i];
                if (element.IsFlyerTarget())
                {
                    continue;
                }

                // A jelly chain is chosen when the element it protects matches the goal.
                if (element is ElementJellyChain)
                {
                    var elementProtegee = ((ElementJellyChain)element).getProtegee();
                    if (elementProtegee != null && levelGoal.assert(elementProtegee.GoalDescriptor))
                    {
                        element.SetFlyerTarget(true);

                        var cellHolder = element.Holder;
                        cellHolder.layer = ElementLayer.TOP;
                        targets.Add(cellHolder);
                        ++targetCounter;
                        topElements.RemoveAt(i);
                    }
                }
            }
        }

        // Last resort, only in the second search: any remaining unflagged element, taken from the
        // end of the list.
        if (!exceptAround)
        {
            for (int i = topElements.Count; --i >= 0 && targetCounter < maxTargets;)
            {
                IElement element = topElements[i];
                if (element.IsFlyerTarget())
                {
                    continue;
                }

                element.SetFlyerTarget(true);
                var cellHolder = element.Holder;
                cellHolder.layer = ElementLayer.TOP;
                targets.Add(cellHolder);
                ++targetCounter;
            }
        }
    }


    /// <summary>
    /// Returns the element as an IBoostable only if it is non-null, on a grid cell and not
    /// DISABLED; plain elements yield null through the cast. Callers treat a non-null result as a
    /// booster combination.
    /// </summary>
    protected IBoostable AssertBooster(IElement element)
    {
        if (element == null
            || !grid.hasCell(element.RC)
            || element.InState(EState.DISABLED))
        {
            return null;
        }

        return element as IBoostable;
    }


    /// <summary>
    /// Takes the top element of each cell and keeps it only if it exists, is passive and is on a
    /// grid cell. Each kept element is set active and added to activity (when one is given) and to
    /// the returned list. Null or empty input gives an empty list.
    /// </summary>
    private ElementList PrepareHitElements(IEnumerable<CellRC> cellsList, ElementActivity activity)
    {
        ElementList activeHitElements = new ElementList();

        if (cellsList != null && cellsList.Count() > 0)
        {
            foreach (CellRC cell in cellsList)
            {
                IElement element = grid.getTopElement(cell);
                if (element != null && element.IsPassive() && grid.hasCell(element.RC))
                {
                    element.SetElementActive();
                    if (activity != null)
                    {
                        activity.Add(element);
                    }

                    activeHitElements.Add(element);
                }
            }
        }

        return activeHitElements;
    }


    /// <summary>
    /// Immediate hit in four steps: mark the targets, spread grass from both boosters to them,
    /// clear both boosters into the same activity, then hit with booster as the hitter. activator
    /// may be null, since clearBooster ignores null.
    /// </summary>
    private void HitElements(IEnumerable<CellRC> cellsList, IBoostable booster, IBoostable activator = null)
    {
        var elementActivity = elementActivityList.Create("Booster");
        ElementList activeHitElements = PrepareHitElements(cellsList, elementActivity);
        grid.SpreadGrass(new IElement[] { booster as IElement, activator as IElement }, activeHitElements);

        clearBooster(booster, elementActivity, true);
        clearBooster(activator, elementActivity, true);

        grid.HitActiveElements(activeHitElements, booster);
        elementActivityList.CollectEmpty(elementActivity);
    }


    /// <summary>
    /// Like HitElements, except that grass spreading and the hit run in the stripe effect's
    /// callback, while both boosters are cleared before the effect starts.
    /// </summary>
    private void HitElementsWithStripeEffect(IEnumerable<CellRC> cellsList, IBoostable booster, IBoostable activator, CellRC epicenter, float rotationDegree)
    {
        var elementActivity = elementActivityList.Create("Booster");
        ElementList activeHitElements = PrepareHitElements(cellsList, elementActivity);
        clearBooster(booster, elementActivity, true);
        clearBooster(activator, elementActivity, true);

        viewInterface.StripeEffect(epicenter, rotationDegree, () =>
        {
            grid.SpreadGrass(new IElement[] { booster as IElement, activator as IElement }, activeHitElements);
            grid.HitActiveElements(activeHitElements, booster);
        });

        elementActivityList.CollectEmpty(elementActivity);
    }
}
