/*
 * Keeps a match-three board: a rectangular grid of cells, some of which may be holes, and
 * dictionaries mapping each element to its token and to every cell and layer it covers. Placement
 * goes through setElement and RemoveElement, which keep the cell map in step with each element's
 * holder; moves, swaps and match searches build on those two. Matches found by the injected finder
 * flow through TryHitCombination, which activates elements, hits them and neighbours, and may
 * place a booster. An activity counter, a disable counter and a list of mechanics are kept here.
 * init must run before cell lookups, because it builds the cell array and the size used by every
 * range check.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using strange.extensions.promise.api;
using System.Linq;

public sealed class Grid {
    /// <summary>
    /// Token-to-element map; it holds every added element, placed or not, and is only emptied by
    /// DeleteElement or init.
    /// </summary>
    private Dictionary<Token, IElement> elementByTokenMap = new Dictionary<Token, IElement>(new TokenComparer());
    /// <summary>
    /// Cell-to-element map keyed by cell and layer; an element larger than one cell has one entry
    /// for each existing cell it covers.
    /// </summary>
    private Dictionary<CellHolder, IElement> elementByCellMap = new Dictionary<CellHolder, IElement>(new CellHolderComparer());
    /// <summary>
    /// Per-column caches for GetColumnTopCell and GetColumnBottomCell; they are only cleared by
    /// init.
    /// </summary>
    private Dictionary<int, CellHolder> topCellByColumn = new Dictionary<int, CellHolder>(9);
    private Dictionary<int, CellHolder> bottomCellByColumn = new Dictionary<int, CellHolder>(9);

    private ElementDataCollector elementDataCollector;
    /// <summary>
    /// Private copy of Directions, so that VisitNextElement can shuffle it in place without
    /// changing the order of the shared static array.
    /// </summary>
    private Vector2[] randomDirections;
    private Grid.Cell[] cellArray;
    /// <summary>
    /// Lazily built list of non-hole cells, with activeCellsIndex holding positions 0..n-1 into it;
    /// both are filled by getActiveCells only when the list is empty.
    /// </summary>
    private List<Grid.Cell> activeCells = new List<Grid.Cell>(81);
    private List<int> activeCellsIndex = new List<int>(81);
    private int rowCount;
    private int columnCount;
    /// <summary>
    /// Nesting counter for RetainDisabled; the grid counts as enabled only while it is zero.
    /// </summary>
    private int disableRetains;
    /// <summary>
    /// Scratch list reused by randomCandidateMatches and cleared after each use.
    /// </summary>
    private ElementList elementList = new ElementList(256);

    [Inject]
    public GridCompleteCommand gridCompleteCommand { get; set; }

    [Inject]
    public ElementMatchesFinder elementMatchesFinder { get; set; }

    [Inject]
    public ViewInterface viewInterface { get; set; }

    [Inject]
    public Player player { get; set; }

    [Inject]
    public ElementActivityList elementActivityList { get; set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }

    public Grid() {
        // The collector keeps a reference back to this grid and gathers element data through
        // Accept.
        elementDataCollector = new ElementDataCollector(this);
        randomDirections = (Vector2[]) Directions.Clone();
    }

    /// <summary>
    /// Calls visit on every active cell in a random order until visit returns false; the shuffle
    /// works on a copy of the index list so the cached indices keep their order.
    /// </summary>
    private void ForRandomCell(System.Predicate<Cell> visit)
    {
        if(visit == null)
        {
            return;
        }

        var cells = getActiveCells();

        var randomIndex = new List<int>(activeCellsIndex);
        Shuffle(randomIndex);

        foreach(var index in randomIndex)
        {
            var cell = cells.ElementAt(index);
            if(cell != null)
            {
                bool doContinue = visit(cell);
                if(!doContinue) break;
            }
        }
    }

    /// <summary>
    /// Builds the active-cell cache on the first call after init, scanning cellArray in its
    /// column-major order and skipping holes; later calls return the same list without rescanning.
    /// </summary>
    private List<Cell> getActiveCells()
    {
        if(activeCells.Count == 0 && cellArray != null)
        {
            int count = cellArray.Count();
            int activeIndex = 0;
            for(int i = 0; i < count; i++)
            {
                Cell cell = cellArray.ElementAt(i);
                if(cell != null)
                {
                    activeCells.Add(cell);
                    activeCellsIndex.Add(activeIndex++);
                }
            }
        }
        return activeCells;
    }

    /// <summary>
    /// Visits the top-layer element of each active cell in cache order; visit returning false stops
    /// the walk. An element covering several cells is visited once per covered cell.
    /// </summary>
    public void ForEachTop(System.Predicate<IElement> visit)
    {
        if(visit != null)
        {
            var cells = getActiveCells();
            bool doContinue = true;
            int count = cells.Count();
            for(int i = 0; doContinue && i < count; i++)
            {
                var cell = cells.ElementAt(i);
                if(cell != null)
                {
                    IElement element = getTopElement(cell);
                    if(element != null)
                    {
                        doContinue = visit(element);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empty cells return true so the random walk moves on; only a visit returning false stops it.
    /// </summary>
    public void ForRandomTop(System.Predicate<IElement> visit)
    {
        if(visit != null)
            ForRandomCell(cell =>
            {
                IElement e = getTopElement(cell);
                return e == null || visit(e);
            });
    }

    /// <summary>
    /// Draws a random permutation of positions in the cell map and visits each value; since
    /// multi-cell elements hold several entries, they can be visited more than once.
    /// </summary>
    public void ForRandomElement(System.Predicate<IElement> visit)
    {
        if(visit != null)
        {
            var randomIndex = Enumerable.Range(0, elementByCellMap.Count).ToList();
            Shuffle(randomIndex);

            foreach(var index in randomIndex)
            {
                var pair = elementByCellMap.ElementAt(index);
                if(pair.Value != null)
                {
                    bool doContinue = visit(pair.Value);
                    if(!doContinue) break;
                }
            }
        }
    }

    /// <summary>
    /// Returns a new shuffled list of the cell map's values, again with one entry per covered cell.
    /// </summary>
    public List<IElement> ListElements()
    {
        var list = elementByCellMap.Values.ToList();
        Shuffle(list);
        return list;
    }

    /// <summary>
    /// Clears the given list and fills it with top elements accepted by match, or all top elements
    /// when match is null; duplicates from multi-cell elements are kept.
    /// </summary>
    public void GetTopElements(System.Predicate<IElement> match, ElementList list)
    {
        if(list != null)
        {
            list.Clear();
            var cells = getActiveCells();
            int count = cells.Count();
            for(int i = 0; i < count; i++)
            {
                var c = cells.ElementAt(i);
                if(c != null)
                {
                    IElement e = getTopElement(c);
                    if(e != null)
                    {
                        if(match == null || match(e))
                        {
                            list.Add(e);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks count cells to the right from rc by raising the column, adding each top element not
    /// already in the collection; positions off the grid just yield null.
    /// </summary>
    public void GetTopRowElements(CellRC rc, int count, ICollection<IElement> collection)
    {
        if(collection != null)
        {
            CellRC start = rc;
            for(int i = 0; i < count; i++)
            {
                IElement element = getTopElement(start);
                if(element != null && !collection.Contains(element))
                {
                    collection.Add(element);
                }
                start.column += 1;
            }
        }
    }

    /// <summary>
    /// Same as GetTopRowElements but walks downwards by raising the row.
    /// </summary>
    public void GetTopColumnElements(CellRC rc, int count, ICollection<IElement> collection)
    {
        if(collection != null)
        {
            CellRC start = rc;
            for(int i = 0; i < count; i++)
            {
                IElement element = getTopElement(start);
                if(element != null && !collection.Contains(element))
                {
                    collection.Add(element);
                }
                start.row += 1;
            }
        }
    }

    public IElement getTopElement(CellRC rc)
    {
        return getElement(rc, ElementLayer.TOP);
    }

    public IElement getTopElement(Cell cell)
    {
        if(cell == null) return null;

        return getElement(cell.RC, ElementLayer.TOP);
    }

    /// <summary>
    /// Sized rowCount * columnCount, so it is empty before init; index it with ToArrayIndex.
    /// </summary>
    public T[] CreateGridArray<T>() {
        return new T[rowCount * columnCount];
    }

    /// <summary>
    /// With zero or negative sizes nothing changes and the result only reports whether an earlier
    /// init built a cell array. Otherwise every position gets a fresh cell and all maps and caches
    /// are reset, so elements placed before are no longer on the grid.
    /// </summary>
    public bool init(int rows, int columns) {
        if(rows > 0 && columns > 0)
        {
            rowCount = rows;
            columnCount = columns;
            cellArray = CreateGridArray<Grid.Cell>();
            activeCells.Clear();
            activeCellsIndex.Clear();

            elementByCellMap.Clear();
            elementByTokenMap.Clear();

            for(int i = 0; hasRow(i); ++i)
            {
                for(int j = 0; hasColumn(j); ++j)
                {
                    Grid.Cell newCell = new Grid.Cell(i, j);
                    int arrayIndex = ToArrayIndex(i, j);
                    cellArray.SetValue(newCell, arrayIndex);
                }
            }

            topCellByColumn.Clear();
            bottomCellByColumn.Clear();
        }

        return cellArray != null;
    }

    public int RowCount {
        get {
            return rowCount;
        }
    }

    public int ColumnCount {
        get {
            return columnCount;
        }
    }

    public int TopRow {
        get {
            return 0;
        }
    }

    /// <summary>
    /// Column-major layout: with 9 rows, row 2 of column 3 maps to 3 * 9 + 2 = 29.
    /// </summary>
    public int ToArrayIndex(int row, int column) {
        return column * RowCount + row;
    }

    public int ToArrayIndex(CellRC rc) {
        return ToArrayIndex(rc.row, rc.column);
    }

    public Grid.Cell this[int row, int column]
    {
        get {
            return getCell(row, column);
        }
    }

    /// <summary>
    /// Turns an in-range cell into a hole by nulling its array slot; later getCell calls for it
    /// return null.
    /// </summary>
    public void dropCell(CellRC rc) {
        if(hasCell(rc)) {
            int index = ToArrayIndex(rc);
            if(cellArray.GetValue(index) as Grid.Cell != null) {
                cellArray.SetValue(null, index);
            }
        }
    }

    public Grid.Cell getCell(CellRC rc) {
        return getCell(rc.row, rc.column);
    }

    /// <summary>
    /// Returns null both for positions outside the grid and for holes.
    /// </summary>
    public Grid.Cell getCell(int row, int column) {
        Grid.Cell ret = null;
        if(hasCell(row, column)) {
            ret = cellArray.GetValue(ToArrayIndex(row, column)) as Grid.Cell;
        }
        return ret;

    }

    public void setElement(IElement element, CellRC rc, ElementLayer layer) {
        setElement(element, new CellHolder(rc, layer));
    }

    /// <summary>
    /// A null element clears whatever is mapped at the holder. Otherwise the element is registered
    /// by token, given the holder, and mapped at each offset with x from -(width-1) to 0 and y from
    /// 0 to height-1 added to the anchor; for a 2x2 element that is four offsets. Offsets landing
    /// on holes or off the grid are not mapped.
    /// </summary>
    public void setElement(IElement element, CellHolder cellHolder) {
        if(element == null) {
            RemoveElement(getElement(cellHolder));
        } else {
            AddElement(element);
            element.SetCellHolder(cellHolder);
            var size = element.Size;
            for(Vector2 span = Vector2.zero; span.y < size.height; span.y++) {
                for(span.x = -size.width + 1; span.x <= 0; span.x++) {
                    var span_holder = cellHolder;
                    span_holder.rc += span;
                    if(getCell(span_holder.rc) != null)
                        elementByCellMap[span_holder] = element;
                }
            }
        }
    }

    public IElement getElement(Token token) {
        IElement ret;
        elementByTokenMap.TryGetValue(token, out ret);
        return ret;
    }

    public IElement getElement(CellHolder cellHolder) {
        IElement ret;
        elementByCellMap.TryGetValue(cellHolder, out ret);
        return ret;
    }

    public IElement getElement(int row,int column,ElementLayer layer) {
        return getElement(new CellHolder(row, column, layer));
    }

    public IElement getElement(CellRC rc,ElementLayer layer) {
        return getElement(new CellHolder(rc, layer));
    }

    /// <summary>
    /// Bundles the size, the data of every placed element and one CellData per grid position, holes
    /// included.
    /// </summary>
    public GridData toGridData() {
        return new GridData(rowCount, columnCount, toElementData(), toCellData());
    }

    /// <summary>
    /// Visits positions row by row; each entry marks whether the cell is a hole and whether each of
    /// its eight neighbours is missing, where positions outside the grid count as missing because
    /// getCell returns null for them.
    /// </summary>
    IEnumerable<CellData> toCellData() {
        var cellDatas = new List<CellData>();
        for(CellRC rc=new CellRC(0, 0); hasRow(rc.row); ++rc.row) {
            for(rc.column=0; hasColumn(rc.column); ++rc.column) {
                object cell = cellArray.GetValue(ToArrayIndex(rc));
                var data = new CellData() {
                    rc = rc,
                    isHole = cell == null,
                    hasTopHole = getCell(rc.up) == null,
                    hasBottomHole = getCell(rc.down) == null,
                    hasLeftHole = getCell(rc.left) == null,
                    hasRightHole = getCell(rc.right) == null,
                    hasTopLeftHole = getCell(rc.up.left) == null,
                    hasTopRightHole = getCell(rc.up.right) == null,
                    hasBottomLeftHole = getCell(rc.down.left) == null,
                    hasBottomRightHole = getCell(rc.down.right) == null
                };
                cellDatas.Add(data);
            }
        }
        return cellDatas;
    }

    IEnumerable<ElementData> toElementData() {
        return elementDataCollector.Collect();
    }

    /// <summary>
    /// Succeeds only when the element is placed, both anchor cells exist and nothing occupies the
    /// destination holder; the old mapping is cleared before the element is set at its new place.
    /// </summary>
    public bool moveElement(IElement element, CellHolder destination) {
        bool ret = false;
        if(ContainsElement(element)) {
            Grid.Cell origin = getCell(element.RC);
            Grid.Cell target = getCell(destination.rc);
            if(origin != null && target != null && getElement(destination) == null) {
                setElement(null, element.Holder);
                setElement(element, destination);
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// Exchanges the two elements' holders without checking the cells; origin is written first,
    /// then target overwrites the origin's old holder.
    /// </summary>
    public bool swapElement(IElement origin, IElement target) {
        bool ret = false;
        if(origin != null && target != null && target != origin) {
            CellHolder originHolder = origin.Holder;
            CellHolder destinationHolder = target.Holder;
            setElement(origin, destinationHolder);
            setElement(target, originHolder);
            ret = true;
        }
        return ret;

    }

    /// <summary>
    /// Tries a swap, asks the finder for matches at the element's new place, then swaps back to
    /// restore the board. With a null swap no swap is done and the current position is tested.
    /// Non-matchable elements give null.
    /// </summary>
    ElementMatches Matches(IElement element, IElement swap = null) {
        ElementMatches ret = null;
        if(element is IElementMatchable) {
            var swapped = swapElement(element, swap);
            ret = elementMatchesFinder.Find(element);
            if(swapped) swapElement(element, swap);
        }
        return ret;
    }

    public bool HasMatches(IElement element, IElement swap = null) {
        var matches = Matches(element, swap);
        return matches != null && matches.Success;
    }

    /// <summary>
    /// Scans the top layer column by column and stops at the first element that already matches
    /// where it stands; empty cells give no match.
    /// </summary>
    public bool hasInstantMatches() {
        bool success = false;
        for(int column = 0; !success && column < columnCount; column++) {
            for(int row = 0; !success && row < rowCount; row++) {
                var element = getElement(row, column, ElementLayer.TOP);
                success = HasMatches(element);
            }
        }
        return success;
    }

    /// <summary>
    /// For each direction in order, looks at the neighbouring top element; the first movable one
    /// either yields the copied matches of swapping with it, or, if no match and the element is
    /// boostable, a two-element booster combination. A boostable element therefore stops at its
    /// first movable neighbour.
    /// </summary>
    private ElementMatches FindCandidateElementMatches(IElement element) {
        ElementMatches matches = null;
        if(element != null)
        {
            var directions = Directions;
            foreach(var direction in directions)
            {
                IElement target = getTopElement(element.RC + direction);
                if(target is IElementMovable) {
                    var newMatches = this.Matches(element, target);
                    if(newMatches != null && newMatches.Success)
                    {
                        matches = newMatches.Copy();
                        break;
                    }
                    else if(element is IBoostable)
                    {
                        matches = new ElementMatches { element, target };
                        matches.Shape = MatchShape.MATCH_BOOSTER;
                        break;
                    }
                }
            }
        }
        return matches;
    }

    /// <summary>
    /// Picks movable top elements that can match or boost at random, removing each after trying it,
    /// until one yields a candidate; returns an empty ElementMatches when none do.
    /// </summary>
    public ElementMatches randomCandidateMatches()
    {
        ElementMatches ret = null;
        GetTopElements(e => e is IElementMovable && (e is IElementMatchable || e is IBoostable), elementList);
        while(ret == null && elementList.Count() > 0) {
            int random = UnityEngine.Random.Range(0, elementList.Count());
            IElement element = elementList[random];
            elementList.RemoveAt(random);
            ret = FindCandidateElementMatches(element);
        }
        elementList.Clear();
        return ret ?? new ElementMatches();
    }

    public bool hasColumn(int column) {
        return column >= 0 && column < columnCount;
    }

    public bool hasRow(int row) {
        return row >= 0 && row < rowCount;
    }

    public bool hasCell(CellRC rc) {
        return hasCell(rc.row, rc.column);
    }

    public bool hasCell(int row,int column) {
        return hasRow(row) && hasColumn(column);
    }

    /// <summary>
    /// Returns the first non-hole cell from row 0 downwards on the top layer and caches it; a
    /// column out of range or made only of holes gives Undefined, which is not cached.
    /// </summary>
    public CellHolder GetColumnTopCell(int column) {
        CellHolder ret = CellHolder.Undefined;
        if(hasColumn(column))
        {
            if(topCellByColumn.ContainsKey(column))
            {
                ret = topCellByColumn[column];
            }
            else
                for(int row = 0; hasRow(row); row++)
                {
                    if(getCell(row, column) != null)
                    {
                        ret = new CellHolder(row, column, ElementLayer.TOP);
                        topCellByColumn.Add(column, ret);
                        break;
                    }
                }
        }
        return ret;
    }

    /// <summary>
    /// Mirror of GetColumnTopCell, scanning upwards from the last row.
    /// </summary>
    public CellHolder GetColumnBottomCell(int column) {
        CellHolder ret = CellHolder.Undefined;
        if(hasColumn(column))
        {
            if(bottomCellByColumn.ContainsKey(column))
            {
                ret = bottomCellByColumn[column];
            }
            else
                for(int row = rowCount - 1; hasRow(row); row--)
                {
                    if(getCell(row, column) != null)
                    {
                        ret = new CellHolder(row, column, ElementLayer.TOP);
                        bottomCellByColumn.Add(column, ret);
                        break;
                    }
                }
        }
        return ret;
    }

    public bool AssertReplaceableElement(IElement element) {
        return element is ElementSimple;
    }

    /// <summary>
    /// Collects every top element accepted by predicate, or all when it is null, into a new list;
    /// multi-cell elements appear once per covered cell.
    /// </summary>
    public ElementList findTopElements(System.Predicate<IElement> predicate)
    {
        ElementList foundElements = new ElementList(81);
        ForEachTop(element =>
        {
            if(predicate == null || predicate(element))
            {
                foundElements.Add(element);
            }
            return true;
        });

        return foundElements;
    }

    /// <summary>
    /// Samples up to max elements from the matches without replacement by picking random positions
    /// and removing them; with fewer matches than max it returns them all in random order.
    /// </summary>
    public ElementList findTopElements(int max, System.Predicate<IElement> predicate)
    {
        ElementList found = new ElementList(81);
        ElementList list = findTopElements(predicate);
        while(list.Count > 0 && found.Count < max)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            IElement element = list.ElementAt(index);
            if(element != null)
            {
                found.Add(element);
                list.RemoveAt(index);
            }
        }
        list.Clear();
        return found;
    }

    public  IElement FindNextReplaceableElement(CellRC rc) {
        return VisitNextElement(rc, AssertReplaceableElement);
    }

    /// <summary>
    /// Tests the four neighbours of rc in a freshly shuffled order and returns the first top
    /// element that visit accepts, or null.
    /// </summary>
    public IElement VisitNextElement(CellRC rc, System.Predicate<IElement> visit) {
        IElement ret = null;
        Shuffle(randomDirections);
        foreach(var d in randomDirections) {
            var element = getElement(rc + d, ElementLayer.TOP);
            if(element != null && visit != null && visit(element)) {
                ret = element;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Passes the visitor to each element found next to the cell on the same layer as the given
    /// holder, in the fixed Directions order.
    /// </summary>
    public void AcceptNextToCell(ElementVisitorInterface visitor, CellHolder cell) {
        var testingCell = cell;
        foreach(var d in Directions) {
            testingCell.rc = cell.rc + d;
            var e = getElement(testingCell);
            if(e != null) {
                e.Accept(visitor);
            }
        }
    }

    public ElementList findReplaceableElements() {
        return findTopElements(AssertReplaceableElement);
    }

    public ElementList findReplaceableElements(int max) {
        return findTopElements(max, AssertReplaceableElement);
    }

    [Inject]
    public MechanicSpreadingGrass mechanicSpreadingGrass { get; set; }

    /// <summary>
    /// Activates each passive top element at the listed cells, records it in the optional activity,
    /// and only after all are activated hits them in one pass through HitActiveElements.
    /// </summary>
    public void HitCells(IEnumerable<CellRC> cellsList, object sender, ElementActivity activity = null)
    {
        if(cellsList != null && cellsList.Count() > 0)
        {
            ElementList list = new ElementList();
            foreach(CellRC cell in cellsList)
            {
                IElement element = getTopElement(cell);
                if(element != null && element.IsPassive() && hasCell(element.RC))
                {
                    element.SetElementActive();
                    if(activity != null)
                    {
                        activity.Add(element);
                    }
                    list.Add(element);
                }
            }
            HitActiveElements(list, sender);
        }
    }

    /// <summary>
    /// Single-cell form of HitCells; the element is activated and hit at once.
    /// </summary>
    public void HitCell(CellHolder cellHolder, object sender = null, ElementActivity activity = null) {
        IElement element = getElement(cellHolder);
        if(element != null && element.IsPassive() && hasCell(element.RC))
        {
            element.SetElementActive();
            if(activity != null)
            {
                activity.Add(element);
            }
            element.hit(sender);
        }
    }

    private readonly static int FIRST_MECHANIC_KEY = 0;
    private readonly static int LAST_MECHANIC_KEY = 100;
    private readonly static int CELL_TRACK_MECHANIC_KEY = 99;
    private readonly static int PIRATE_MECHANIC_KEY = 100;

    private int nextMechanicListKey = FIRST_MECHANIC_KEY;
    /// <summary>
    /// Mechanics keyed by an increasing counter, so the sorted list keeps the order in which they
    /// were added.
    /// </summary>
    private SortedList<int, MechanicInterface> mechanicList = new SortedList<int, MechanicInterface>(14);

    /// <summary>
    /// Count of running activities; BeginActivity and EndActivity must be paired, and the grid is
    /// idle only at zero.
    /// </summary>
    public int ActivityReferenceCount {
        get;
        private set;
    }

    public bool IsIdle() {
        return ActivityReferenceCount == 0;
    }

    public void BeginActivity(IElement element = null) {
        ActivityReferenceCount += 1;
    }

    /// <summary>
    /// Each end also reports the element to the activity list as complete.
    /// </summary>
    public void EndActivity(IElement element = null) {
        ActivityReferenceCount -= 1;
        elementActivityList.Complete(element);
    }

    /// <summary>
    /// Passes the visitor to the top element of each active cell; multi-cell elements receive it
    /// once per covered cell.
    /// </summary>
    public void TopElementsAccept(ElementVisitorInterface elementVisitor)
    {
        if(elementVisitor != null)
        {
            var cells = getActiveCells();
            int count = cells.Count();
            for(int i = 0; i < count; i++)
            {
                var cell = cells.ElementAt(i);
                if(cell != null)
                {
                    IElement element = getTopElement(cell);
                    if(element != null)
                    {
                        element.Accept(elementVisitor);
                    }
                }
            }
        }
    }

    public void Accept(CellVisitorInterface cellVisitor) {
        if(cellVisitor != null)
        {
            var cells = getActiveCells();
            int count = cells.Count();
            for(int i = 0; i < count; i++)
            {
                var cell = cells.ElementAt(i);
                if(cell != null)
                {
                    cell.Accept(cellVisitor);
                }
            }
        }
    }

    /// <summary>
    /// Visits elements through the token map, so each element is visited once, but only those whose
    /// holder is valid, which skips elements removed from the board.
    /// </summary>
    public void Accept(ElementVisitorInterface elementVisitor) {
        if(elementVisitor != null)
        {
            int count = elementByTokenMap.Count();
            for(int i = 0; i < count; i++)
            {
                var kv = elementByTokenMap.ElementAt(i);
                var element = kv.Value;
                if(element != null)
                {   
                    if(element.Holder.IsValid())
                    {
                        element.Accept(elementVisitor);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Being on the board is judged by a valid holder, which RemoveElement resets to Undefined.
    /// </summary>
    public bool ContainsElement(IElement element) {
        if(element != null) {
            return element.Holder.IsValid();
        }
        return false;
    }

    public bool IsEnabled() {
        return disableRetains == 0;
    }

    /// <summary>
    /// true adds a disable retain and false releases one, clamped at zero; the view is told the new
    /// state and the remaining moves on every call.
    /// </summary>
    public void RetainDisabled(bool value = true) {
        this.disableRetains = Math.Max(0, (value ? disableRetains + 1 : disableRetains - 1));

        viewInterface.OnGridEnabled(IsEnabled(), player.Moves);
    }

    /// <summary>
    /// Fisher-Yates shuffle: for n = 3, a slot in 0..2 is swapped into slot 2, then a slot in 0..1
    /// into slot 1. Random.Range with ints excludes its upper bound.
    /// </summary>
    public void Shuffle<T>(IList<T> list) {
        int n = list.Count;
        while(n > 1) {
            int random = UnityEngine.Random.Range(0, n);
            n--;
            T value = list[random];
            list[random] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Full removal for elements with a valid token: unmapped from the cells, dropped from the
    /// token map, then told removal is complete.
    /// </summary>
    public void DeleteElement(IElement element) {
        if(element != null) {
            if(element.Token.isValid()) {
                RemoveElement(element);
                elementByTokenMap.Remove(element.Token);
                element.OnRemoveComplete();
            }
        }
    }

    /// <summary>
    /// Unmaps every existing cell the element spans, then sets its holder to Undefined. An element
    /// whose anchor is off the grid is left untouched; the token entry is kept, so the element can
    /// be placed again.
    /// </summary>
    public void RemoveElement(IElement element) {
        if(element != null) {
            if(hasCell(element.RC)) {
                var size = element.Size;
                for(Vector2 span = Vector2.zero; span.y < size.height; span.y++) {
                    for(span.x = -size.width + 1; span.x <= 0; span.x++) {
                        var span_holder = element.Holder;
                        span_holder.rc += span;
                        if(getCell(span_holder.rc) != null)
                            elementByCellMap.Remove(span_holder);
                    }
                }

                element.SetCellHolder(CellHolder.Undefined);
            }
        }
    }

    public void SetElementActionComplete(Token elementToken)
    {
        IElement element = getElement(elementToken);
        if(element != null)
        {
            element.SetActionComplete();
        }
    }

    /// <summary>
    /// Processes every match the finder reports, in its order; matches whose elements were already
    /// activated by an earlier one are skipped by SetCombinationActive.
    /// </summary>
    public void HitAllMatches() {
        var matches = elementMatchesFinder.FindAll();
        if(matches != null) {
            foreach(var match in matches) {
                TryHitCombination(match);
            }
        }
    }

    /// <summary>
    /// Order matters: matched elements are activated first, then passive neighbours of the
    /// non-chain elements are activated and collected, grass spreads, matched elements are hit, an
    /// optional booster replaces one of them, and neighbours are hit last. elementCells starts with
    /// the match cells so a neighbour inside the match is not treated as a neighbour.
    /// </summary>
    private void TryHitCombination(ElementMatches matches) {
        if(SetCombinationActive(matches)) {
            var hitElementsActivity = elementActivityList.Create("Matches");
            var elementsHitByCellActivity = elementActivityList.Create("Matches Cause");

            CellRCList elementCells = new CellRCList(10);
            ElementList gots = new ElementList(2);

            foreach(IElement element in matches) {
                if(!(element is ElementJellyChain)) {
                    gots.Add(element);
                }
                elementCells.Add(element.RC);
                hitElementsActivity.Add(element);
            }

            ElementList elementsHitByMatches = new ElementList(10);

            foreach(IElement element in gots) {
                foreach(Vector2 d in Directions) {
                    CellRC newCell = element.RC + d;
                    if(hasCell(newCell) && !elementCells.Contains(newCell)) {
                        elementCells.Add(newCell);
                        IElement e = getTopElement(newCell);
                        if(e != null && e.IsPassive()) {
                            e.SetElementActive();
                            elementsHitByCellActivity.Add(e);
                            elementsHitByMatches.Add(e);
                        }
                    }
                }
            }
            elementActivityList.CollectEmpty(elementsHitByCellActivity);

            SpreadGrass(matches, matches);
            HitActiveElements(matches, matches);

            IElement booster = CreateBooster(matches);
            if(booster != null) {
                // OrderBy is stable, so among equal Inactivated values the last such element in
                // gots is chosen as the booster's place.
                IElement elementToSpawnBooster = gots.OrderBy(e => e.Inactivated).Last();
                CellHolder spawnHolder = elementToSpawnBooster.Holder;

                // The chosen element is unmapped before the booster is set at its old holder, so
                // the holder is free for the booster.
                RemoveElement(elementToSpawnBooster);
                setElement(booster, spawnHolder);
                booster.SetElementActive();
                hitElementsActivity.Add(booster);
                var tokens = gots.Select(e=>e.Token);
                ElementData data = booster.toElementData();
                viewInterface.elementTransformingStart(tokens, data);
            }

            // Neighbours are hit only after the booster is placed.
            HitActiveElements(elementsHitByMatches, matches);
        }
    }

    /// <summary>
    /// Only elements that are active and on the board are hit, so callers activate them first.
    /// </summary>
    public void HitActiveElements(IEnumerable<IElement> elementList, object sender = null)
    {
        if(elementList != null && elementList.Count() > 0)
        {
            foreach(IElement element in elementList)
            {
                if(element != null && element.IsActive() && hasCell(element.RC))
                {
                    element.hit(sender);
                }
            }
        }
    }

    /// <summary>
    /// Only four or more elements give a booster, chosen by size and shape: four vertical gives a
    /// horizontal stripe, four horizontal a vertical one, tee or L of at most six a square bomb, a
    /// square shape a flyer, anything else a super colour. Five in a row, for example, falls
    /// through to super colour.
    /// </summary>
    IElement CreateBooster(ElementMatches matches) {
        IElement ret = null;
        int count = matches.Count;
        if(count >= 4) {
            BoosterType boosterType = BoosterType.NONE;
            if(count == 4 && matches.Shape == MatchShape.VERTICAL) {
                boosterType = BoosterType.STRIPE_HORIZONTAL;
            } else if(count == 4 && matches.Shape == MatchShape.HORIZONTAL) {
                boosterType = BoosterType.STRIPE_VERTICAL;
            } else if(count <= 6 && matches.Shape == MatchShape.TEE_SHAPE) {
                boosterType = BoosterType.SQUARE;
            } else if(matches.Shape == MatchShape.SQUARE) {
                boosterType = BoosterType.FLYER;
            } else if(count <= 6 && matches.Shape == MatchShape.L_SHAPE) {
                boosterType = BoosterType.SQUARE;
            } else {
                boosterType = BoosterType.SUPER_COLOR;
            }

            if(boosterType != BoosterType.NONE) {
                ret = elementCreator.createBooster(boosterType);
                if(ret is ElementBoosterSuperColor) {
                    // The super colour takes the colour of the first colourable element in the
                    // match.
                    var matchColorable = matches.Where(e => e is IElementColorable).First() as IElementColorable;
                    (ret as ElementBoosterSuperColor).Color = matchColorable.Color;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// All elements must be passive and on the board; the count stops at the first one that is not,
    /// so any failure leaves every element untouched and returns false.
    /// </summary>
    bool SetCombinationActive(ElementMatches matches) {
        bool active = false;
        if(matches != null && matches.Success) {
            int hitCount = 0;
            foreach(var element in matches) {
                if(!element.IsPassive() || !hasCell(element.RC)) break;
                hitCount += 1;
            }
            if(hitCount == matches.Count()) {
                foreach(var element in matches) {
                    element.SetElementActive();
                }
                active = true;
            }
        }
        return active;
    }

    public void SpreadGrass(IEnumerable<IElement> source, IEnumerable<IElement> destination) {
        mechanicSpreadingGrass.Spread(source, destination);
    }

    public void SpreadGrass(CellRC source, IEnumerable<IElement> destination) {
        mechanicSpreadingGrass.Spread(source, destination);
    }

    /// <summary>
    /// A null cell is not clearable; an empty cell is, and an occupied one is unless its element
    /// has one of the listed blocker types.
    /// </summary>
    public bool AssertClearableCell(Cell cell)  {
        bool ret = false;
        if(cell != null) {
            IElement element = getTopElement(cell);
            ret = element == null || AssertClearableElement(element);
        }
        return ret;
    }

    private bool AssertClearableElement(IElement element)
    {
        return element != null && element.Type != ElementType.BLOCKER_STONE_HEAD && 
        element.Type != ElementType.BLOCKER_DJEMBE_DRUM && element.Type != ElementType.CLAM &&
        element.Type != ElementType.ICE_GENERATOR && element.Type != ElementType.BUBBLE_SPONGE &&
        element.Type != ElementType.GEYSER;
    }

    public void AddElement(IElement element)
    {
        if(element!= null)
            elementByTokenMap[element.Token] = element;
    }

    /// <summary>
    /// Uses the current holder when the element is on the board, else its last holder, and calls
    /// action for each existing cell the element covers using the same span offsets as setElement.
    /// </summary>
    public void ForEachElementCell(IElement element, System.Action<CellHolder> action)
    {
        if(element != null)
        {
            if( hasCell(element.RC) || hasCell(element.LastHolder.rc) )
            {
                CellHolder holder = hasCell(element.RC) ? element.Holder : element.LastHolder;
                var size = element.Size;
                if(size == ElementSize.One)
                {
                    if(action != null)
                    {
                        action(holder);
                    }
                }
                else
                {
                    for(Vector2 span = Vector2.zero; span.y < size.height; span.y++)
                    {
                        for(span.x = -size.width + 1; span.x <= 0; span.x++)
                        {
                            var span_holder = holder;
                            span_holder.rc += span;
                            if(getCell(span_holder.rc) != null && action != null) 
                            {
                                action(span_holder);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// anyElementSetFlyerTarget records that some element was marked as a flyer target;
    /// flyerTargetsAreReseting blocks a nested reset while the loop runs.
    /// </summary>
    bool anyElementSetFlyerTarget = false;
    bool flyerTargetsAreReseting = false;

    public void OnElementSetFlyerTarget()
    {
        anyElementSetFlyerTarget = true;
        return;
    }

    /// <summary>
    /// Clears the flyer-target mark on every element in the token map, and only when at least one
    /// was set since the last reset.
    /// </summary>
    public void ResetElementFlyerTargets()
    {
        if(anyElementSetFlyerTarget && !flyerTargetsAreReseting) 
        {
            flyerTargetsAreReseting = true;
            anyElementSetFlyerTarget = false;
            foreach(var pair in elementByTokenMap) 
            {
                pair.Value?.SetFlyerTarget(false);
            }
            flyerTargetsAreReseting = false;
        }
    }

    /// <summary>
    /// Releases every registered mechanic in key order, but only when no activity is running.
    /// </summary>
    public void ReleaseAllMechanics()
    {
        if(IsIdle())
        {   // only releases mechanics after all elements release their extended activity states.
            int count = mechanicList.Count;
            for(int i = 0; i < count; i++)
            {
                MechanicInterface mechanic = mechanicList.Values[i];
                if(mechanic != null)
                {
                    mechanic.release();
                }
            }
        }
    }

    /// <summary>
    /// Ignores null and mechanics already in the list, so each mechanic is registered once.
    /// </summary>
    public void AddMechanic(MechanicInterface mechanic)
    {
        if(mechanic != null && !mechanicList.ContainsValue(mechanic))
        {
            int key = nextMechanicListKey;
            nextMechanicListKey += 1;
            mechanicList.Add(key, mechanic);
        }
    }

    /// <summary>
    /// Mechanics turned on through setMechanicEnabled; only these are asked to spawn.
    /// </summary>
    private List<MechanicSpawnableInterface> spawningMechanics = new List<MechanicSpawnableInterface>(2);

    /// <summary>
    /// Returns the first registered spawnable mechanic, in key order, whose element type matches,
    /// or null.
    /// </summary>
    public MechanicSpawnableInterface findSpawnableMechanic(ElementType expectedElementType)
    {
        MechanicSpawnableInterface ret = null;
        int count = mechanicList.Count;
        for(int i = 0; i < count; i++)
        {
            MechanicSpawnableInterface spawnable = mechanicList.Values[i] as MechanicSpawnableInterface;
            if(spawnable != null)
            {
                if(spawnable.ElementType == expectedElementType)
                {
                    ret = spawnable;
                    break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Clears every spawnable among the registered mechanics, enabled or not.
    /// </summary>
    public void clearSpawnableMechanics()
    {
        int count = mechanicList.Count;
        for(int i = 0; i < count; i++)
        {
            MechanicSpawnableInterface spawnable = mechanicList.Values[i] as MechanicSpawnableInterface;
            if(spawnable != null)
            {
                spawnable.clear();
            }
        }
    }

    /// <summary>
    /// Asks enabled mechanics in the order they were enabled and returns the first element
    /// produced; mechanics that cannot spawn at this border are skipped.
    /// </summary>
    public IElement Spawn(SpawningBorder border, float chance, CellRC rc)
    {
        IElement ret = null;
        var list = this.spawningMechanics;
        if(list.Count() > 0)
        {
            foreach(MechanicSpawnableInterface mechanic in list)
            {
                if(mechanic != null && mechanic.CanSpawn(border))
                {
                    ret = mechanic.Spawn(rc, chance);
                    if(ret != null)
                    {
                        break;
                    }
                }
            }
        }
        return ret;
    }

    public void setMechanicEnabled(MechanicSpawnableInterface mechanic, bool enable = true)
    {
        if(mechanic != null)
        {
            if(enable)
                spawningMechanics.Add(mechanic);
            else
                spawningMechanics.Remove(mechanic);
        }
    }

    /// <summary>
    /// Visitor that turns each placed element into ElementData through the grid's Accept.
    /// </summary>
    private sealed class ElementDataCollector : ElementVisitorInterface  {
        Grid grid;
        List<ElementData> elementData;

        public ElementDataCollector(Grid grid) {
            this.grid = grid;
            elementData = new List<ElementData>();
        }

        /// <summary>
        /// The same list is returned on every call and is cleared at the start of the next Collect,
        /// so callers must copy it if they need it to persist.
        /// </summary>
        public List<ElementData> Collect() {
            elementData.Clear();
            if(grid != null) {
                grid.Accept(this);
            }
            return elementData;

        }

        void ElementVisitorInterface.VisitElement(IElement element) {
            if(element != null) {
                elementData.Add(element.toElementData());
            }
        }
    }

    /// <summary>
    /// A cell only holds its position; occupancy lives in the grid's maps, and a hole is a null
    /// slot rather than a Cell.
    /// </summary>
    public sealed class Cell {
        CellRC rc;

        public CellRC RC { get { return rc; } }

        public Cell(CellRC rc) : this(rc.row,rc.column) { }

        public Cell(int row,int column) {
            rc = new CellRC(row, column);
        }

        public void Accept(CellVisitorInterface cellVisitor) {
            if(cellVisitor != null)
                cellVisitor.VisitCell(this);
        }
    }

    /// <summary>
    /// Four orthogonal steps used for neighbour searches; the order here is the order
    /// FindCandidateElementMatches and AcceptNextToCell test them.
    /// </summary>
    public static Vector2[] Directions { get; } = new Vector2[]{
        Vector2.left,
        Vector2.right,
        Vector2.up,
        Vector2.down
    };
}
