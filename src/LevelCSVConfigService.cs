/*
 * Builds a level's playing grid from CSV layout text and sets up the level's mechanics around it.
 * request starts a coroutine. After a one-second wait, it reads HDGlobal.LevelConfig.Data into
 * levelData, sets moves and star scores, runs LoadGrid, configures the spawnable and surprise-box
 * mechanics and the hand boosters, then invokes the callback stored by onComplete. LoadGrid turns
 * each CSV line into a DataRow, and initGrid hands every cell's text to castCell. castCell tests
 * each regex in cellCastByDescriptorPatternMap and calls every handler whose pattern matches; the
 * handlers build elements and place them through setCellElement. Elements placed without an
 * explicit color register their factory through createElement, and validateGrid later re-creates
 * them until none starts in a match, then clears that registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;

using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.pool.api;

using LINQtoCSV;

public class LevelCSVConfigService : ILevelConfigService
{
    /// <summary>
    /// Handler signature for one cell code. It receives the cell, the text matched by its pattern
    /// (most handlers parse digits from it) and the cell's full layout text.
    /// </summary>
    private delegate void CellCastAction (Grid.Cell cell, string descriptor, string cellDescriptors);
    /// <summary>
    /// Creates an element and places it in its cell, returning it. validateGrid calls the same
    /// closure again to replace an element that starts in a match.
    /// </summary>
    private delegate IElement ElementCreateFunc ();
    /// <summary>
    /// castCell walks this table in the dictionary's enumeration order. When several patterns match
    /// one cell, that order decides which handler places its element first. This matters for codes
    /// such as TH and TS, which act on an element already in the cell.
    /// </summary>
    private class CellCastByDescriptorPatternMap : Dictionary<Regex, CellCastAction> {}
    private class ElementTypeByDescriptorMap : Dictionary<string, ElementType> {};
    private class GoalElementTypeByDescriptorMap : Dictionary<string, ElementType> {};

    /// <summary>
    /// Field indexes into a DataRow for the level number and grid size, read by assertLevelNumber
    /// and fetchGridSize.
    /// </summary>
    private enum DataRowField
    {
        LEVEL_NUMBER = 0,
        GRID_WIDTH = 1,
        GRID_HEIGHT = 2,
        FIRST_CELL_DESCRIPTOR = 0,
    }

    /// <summary>
    /// Root GameObject whose ContextView component runs the loading coroutine started in request.
    /// </summary>
    [Inject (ContextKeys.CONTEXT_VIEW)]
    public GameObject contextView { get; set; }

    [Inject]
    public Grid grid { get; set; }

    [Inject]
    public Player player { get; set; }

    [Inject]
    public ViewInterface viewInterface { get; set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }

    [Inject]
    public HandBoosterAssets handBoosterAssets { get; set; }

    /// <summary>
    /// The ElementType key selects a separate MechanicSinker binding for turtles; snails use the
    /// SINKER_SNAIL binding below.
    /// </summary>
    [Inject (ElementType.SINKER_TURTLE)]
    public MechanicSinker mechanicSinkerTurtle { get; set; }

    [Inject (ElementType.SINKER_SNAIL)]
    public MechanicSinker mechanicSinkerSnail { get; set; }

    [Inject]
    public MechanicChargingFlower mechanicChargingFlower { get; set; }
    
    [Inject]
    public MechanicBeeHoney mechanicBeeHoney { get; set; }

    /// <summary>
    /// Keyed by CLAM. The GEYSER binding of the same abstract type is a separate binding, and
    /// SetGeyser casts it to MechanicGeyser.
    /// </summary>
    [Inject (ElementType.CLAM)]
    public MechanicSpreadableAbstract mechanicClamPearl { get; set; }

    [Inject]
    public MechanicColorChanging mechanicColorChanging { get; set; }

    [Inject]
    public MechanicChargingCrystal mechanicChargingBomb { get; set; }

    [Inject]
    public MechanicSurpriseBox mechanicSurpriseBox { get; set; }

    [Inject]
    public MechanicIce mechanicIce { get; set; }

    [Inject]
    public MechanicEggNest mechanicEggNest { get; set; }

    [Inject]
    public MechanicKakapoFeather mechanicKakapoFeather { get; set; }

    [Inject]
    public MechanicTorch mechanicTourch { get; set; }

    [Inject]
    public MechanicCalendar mechanicCalendar { get; set; }

    [Inject (ElementType.GEYSER)]
    public MechanicSpreadableAbstract mechanicGeyser { get; set; }

    [Inject]
    public MechanicSpider mechanicSpider { get; set; }

    [Inject]
    public MechanicSpreadingGrass mechanicSpreadingGrass { get; set; }

    [Inject]
    public MechanicPaperLanternLamp mechanicPaperLanternLamp { get; set; }

    [Inject]
    public MechanicButterfly mechanicButterfly { get; set; }

    [Inject]
    public MechanicFireflyJar mechanicFireflyJar { get; set; }

    // Cell descriptor interpreting related
    private Regex numberRegex = new Regex (@"\d+");

    /// <summary>
    /// Compiled once in the constructor; maps each cell-code pattern to the handler it triggers.
    /// </summary>
    private CellCastByDescriptorPatternMap cellCastByDescriptorPatternMap;
    private GoalElementTypeByDescriptorMap goalElementTypeByDescriptorMap;
    /// <summary>
    /// Factories for matchable elements placed without an explicit color. They are keyed by holder,
    /// so a later registration for the same holder replaces the earlier one. The map is filled
    /// during castCell through createElement and emptied by validateGrid.
    /// </summary>
    private Dictionary<CellHolder, ElementCreateFunc> elementCreateFuncByCellHolderMap;
    /// <summary>
    /// Must be assigned before LoadGrid runs: initGrid reads its row and column counts, and
    /// LoadGrid reads its element colors.
    /// </summary>
    private LevelConfigData levelData;
    /// <summary>
    /// Stored by onComplete and invoked at the end of routine; LoadGridWithoutRoutine never calls
    /// it.
    /// </summary>
    private Action onCompleteHandler;
    /// <summary>
    /// The named group color captures the single character after PAPLL; ParsePaperLanternLampColor
    /// turns it into a lamp color.
    /// </summary>
    private Regex PaperLanternLampColorPattern = new Regex (@"PAPLL(?<color>[R,A-D])");

    /// <summary>
    /// Patterns aren't anchored, so each can match anywhere in a cell's text. Codes that take an
    /// optional number come as a pair: one pattern for the code followed by a digit, one for the
    /// code followed by a non-digit or trailing whitespace. For example, "b3" fires only the digit
    /// pattern and "b" alone only the other. The kakapo class excludes F, so "KF2" reaches
    /// SetKakapoFeather but not SetKakapo.
    /// </summary>
    public LevelCSVConfigService ()
    {
        this.elementCreateFuncByCellHolderMap = new Dictionary<CellHolder, ElementCreateFunc> ();

        // A repeated pattern string would make this collection initializer throw an
        // ArgumentException before the map is built.
        this.cellCastByDescriptorPatternMap = createCellCastByDescriptorPatternMap (new Dictionary<string, CellCastAction> {
            // No spawn cell
            { @"_", dropCell },

            // Simple
            { @"[.](([\d]?)|(\s*$))", setSimpleElement },

            // Booster
            { @"\^[\d]?", setBoosterStripeVertical },
            { @">[\d]?", setBoosterStripeHorizontal },
            { @"@[\d]?", setBoosterDiagonals },
            { @"o[\d]?", setBoosterSquare },
            { @"RSHP", SetBoosterFlyer },

            // Jelly
            { @"j[\d]?", SetJelly },
            
            // Super color
            { @"r", setBoosterSuperColor },

            // Cocos
            { @"c", setCocos },

            // Bush
            { @"b([^\d]|(\s*$))", setBush },
            { @"b[\d]", setBush },

            // Stone
            { @"n([^\d]|(\s*$))", SetStone },
            { @"n[\d]", SetStone },

            // Turtle
            { @"t", setSinkerTurtle },

            // Snail
            { @"s", setSinkerSnail },

            // Cage
            { @"p", setCage },

            // Steel Cage
            { @"l", setSteelCage },

            // Stone Head
            { @"u", setStoneHead },

            // Djembe Drum
            { @"d", setDjembeDrum },

            // Charging flower
            { @"g([^\d]|(\s*$))", setChargingFlower },
            { @"g[\d]", setChargingFlower },

            // Bee
            { @"a", setBee },

            // Bee hive
            { @"h", setBeeHoney },

            // Flower Color
            { @"f", setFlowerColor },

            // Clam
            { @"m([^\d]|(\s*$))", setClam },
            { @"m[\d]", setClam },

            // Clam pearl
            { @"e", setClamPearl },

            // Changing Color
            { @"i([^\d]|(\s*$))", setChangingColor },
            { @"i[\d]", setChangingColor },

            // Charging Crystal (Bomb)
            { @"O([^\d]|(\s*$))", setChargingCrystal },
            { @"O[\d]", setChargingCrystal },

            // Surprise Box
            { @"w", setSurpriseBox },

            // Tutorial Highlight
            { @"TH", setTutorialHighlight },

            // Tutorial Swipe
            { @"TS", setTutorialSwipe },

            // Ice obstacle
            { @"y", setIce },

            // Ice conveyor generator
            { @"z", setIceGenerator },

            // nest
            { @"q([^\d]|(\s*$))", setNest },
            { @"q[\d]", setNest },

            // nest egg
            { @"k", setNestEgg },

            // chest
            { @"CH([^\d]|(\s*$))", SetChest },
            { @"CH[\d]", SetChest },

            // kakapo
            { @"K([^(\dF)]|(\s*$))", SetKakapo },
            { @"K[\d]", SetKakapo },

            // kakapo feather
            { @"KF([^\d]|(\s*$))", SetKakapoFeather },
            { @"KF[\d]", SetKakapoFeather },

            // lightning torch
            { @"FL([^\d]|(\s*$))", SetTorch },
            { @"FL[\d]", SetTorch },

            // Calendar
            { @"CA22", SetCalendar},

            // Bubble sponge
            { @"BUBSPNG", SetBubbleSponge},

            // Bubble
            { @"BUBBLE", SetBubble},

            // Geyser
            { @"GSR([^\d]|(\s*$))", SetGeyser},
            { @"GSR[\d]", SetGeyser},

            // Spider
            { @"SPD", SetSpider},

            // Spider Plank
            { @"PLN([^\d]|(\s*$))", SetSpiderPlank},
            { @"PLN[\d]", SetSpiderPlank},

            // Spreading Grass
            { @"SPRDJ", SetSpreadingGrass},

            // Jelly Chain
            { @"JP([^\d]|(\s*$))", SetJellyChain},
            { @"JP[\d]", SetJellyChain},

            // Fruit Plate
            { @"FRUPLA", SetFruitPlate},

            // Stone Rock
            { @"STNDBL([^\d]|(\s*$))", SetStoneRock},
            { @"STNDBL[\d]", SetStoneRock},

            // Paper Lantern Lamp
            { @"PAPLL[R,A-D]([^\d]|(\s*$))", SetPaperLanternLamp},
            { @"PAPLL[R,A-D][\d]", SetPaperLanternLamp},

            // Butterfly
            { @"LEPERA([^\d]|(\s*$))", SetButterfly},
            { @"LEPERA[\d]", SetButterfly},

            // Firefly Jar
            { @"FIFYJA", SetFireflyJar },

            // Steel plate
            { @"SELPLA", SetSteelPlate },

            // Bookshelf
            { @"BUCSHF[\d]{5}", SetBookshelf },

            // Safe box
            { @"SPHBXS", SetSafeBox },
        });
    }

    /// <summary>
    /// Compiles each pattern string once into a Regex so castCell doesn't rebuild patterns for
    /// every cell.
    /// </summary>
    private CellCastByDescriptorPatternMap createCellCastByDescriptorPatternMap (IDictionary<string, CellCastAction> dictionary)
    {
        var map = new CellCastByDescriptorPatternMap ();
        foreach (var pair in dictionary)
        {
            map.Add (new Regex (pair.Key), pair.Value);
        }
        return map;
    }

    /// <summary>
    /// Runs the loading coroutine on the ContextView component of contextView. If that GameObject
    /// has no ContextView, nothing is loaded and the onComplete callback never fires.
    /// </summary>
    public void request ()
    {
        var contextView = this.contextView.GetComponent<ContextView> (); 
        if (contextView != null)
        {
            contextView.StartCoroutine (routine ());
        }
    }

    /// <summary>
    /// The WaitForSeconds delay uses Unity's scaled time. LoadGrid must run before
    /// configureSpawnableMechanic, which checks column indices against the grid that initGrid sets
    /// up.
    /// </summary>
    private IEnumerator routine ()
    {
        yield return new WaitForSeconds (1.0f);

        // levelData is replaced on each run. The clamp that follows turns 0 or -3 into 1, so a
        // level always starts with at least one move.
        levelData = HDGlobal.LevelConfig.Data;

        // sanitation
        player.Moves = Math.Max (1, levelData.moves);

        viewInterface.onScoreSetup (levelData.starScores);

        LoadGrid ();
        configureSpawnableMechanic (levelData.spawnableMechanic);
        configureSurpriseMechanic (levelData.surpriseBoxMechanic);
        // Hand boosters depend on the player's current level number, not on levelData.
        createHandBoosterAssets (player.LevelNumber);

        if (onCompleteHandler != null)
        {
            onCompleteHandler ();
        }
    }

    /// <summary>
    /// Loads only the grid from the current level config. There is no delay, no move, score,
    /// mechanic or booster setup, and no completion callback.
    /// </summary>
    public void LoadGridWithoutRoutine()
    {
        this.levelData = HDGlobal.LevelConfig.Data;

        LoadGrid ();
    }
    /// <summary>
    /// Colors are set on elementCreator first because cell handlers create elements while the
    /// layout is parsed. The layout string is encoded as ASCII, so any non-ASCII character reaches
    /// the CSV reader as '?'.
    /// </summary>
    private void LoadGrid ()
    {
        this.elementCreator.SetAvaialableColors (levelData.elementColors);

        using (var reader = new StreamReader (new MemoryStream (Encoding.ASCII.GetBytes (HDGlobal.LevelConfig.levelLayout))))
        {

            // The layout has no header line and uses commas; each line becomes a DataRow whose
            // items are the cell texts.
            CsvContext ctx = new CsvContext ();
            CsvFileDescription inputFileDescription = new CsvFileDescription 
            {
                FileCultureName = "en-US",
                FirstLineHasColumnNames = false,
                SeparatorChar = ','
            };

            // Rows are consumed inside the using block while the reader is still open. initGrid
            // runs for every line, and each call starts by re-initialising the grid with
            // levelData's dimensions.
            foreach (DataRow dataRow in ctx.Read<DataRow> (reader, inputFileDescription))
            {                    
                initGrid (dataRow);
            }
        }
    }

    /// <summary>
    /// Must be called before routine finishes for the callback to run; a later call replaces the
    /// earlier handler.
    /// </summary>
    public void onComplete (Action onCompleteAction)
    {
        this.onCompleteHandler = onCompleteAction;
    }

    /// <summary>
    /// Unlocks hand boosters by level: hammer from level 5, brush from 7, bowl from 17, so level 10
    /// gets hammer and brush only. Each asset's count is whatever HasBoosterAsset writes to its out
    /// parameter, starting from 0. Assigning by booster type replaces any asset already stored for
    /// that type.
    /// </summary>
    private void createHandBoosterAssets (int levelNumber)
    {
        if (levelNumber >= 5)
        {
            int availableHandHummerCount = 0;
            this.player.HasBoosterAsset (BoosterType.HUMMER, out availableHandHummerCount);
            var handHummerAsset = new HandBoosterAsset (availableHandHummerCount, BoosterType.HUMMER);
            this.handBoosterAssets [handHummerAsset.HandBoosterType] = handHummerAsset;
        }

        if (levelNumber >= 7)
        {
            int availableHandBrushCount = 0;
            this.player.HasBoosterAsset (BoosterType.BRUSH, out availableHandBrushCount);
            var handBrushAsset = new HandBoosterAsset (availableHandBrushCount, BoosterType.BRUSH);
            this.handBoosterAssets [handBrushAsset.HandBoosterType] = handBrushAsset;
        }

        if (levelNumber >= 17)
        {
            int availableHandBowlCount = 0;
            this.player.HasBoosterAsset (BoosterType.BOWL, out availableHandBowlCount);
            var handBowlAsset = new HandBoosterAsset (availableHandBowlCount, BoosterType.BOWL);
            this.handBoosterAssets [handBowlAsset.HandBoosterType] = handBowlAsset;            
        }
    }

    /// <summary>
    /// Copies the level's surprise-box booster probability onto the shared mechanic.
    /// </summary>
    private void configureSurpriseMechanic (LevelConfigData.SurpriseBoxMechanic data)
    {
        this.mechanicSurpriseBox.BoosterProbability = data.boosterProbability;
    }

    /// <summary>
    /// Enables and tunes the grid's spawnable mechanic for the configured element type; if the grid
    /// has none for that type, nothing happens. A null exceptColumns list counts as empty. Only
    /// column indices below ColumnCount are applied, so with 9 columns an entry of 9 is ignored.
    /// </summary>
    private void configureSpawnableMechanic (LevelConfigData.SpawnableMechanic data)
    {
        var mechanic = this.grid.findSpawnableMechanic (data.elementType);
        if (mechanic != null)
        {
            this.grid.setMechanicEnabled (mechanic, true);
            mechanic.setProbability (data.probability);
            mechanic.setConcurrentLimit (data.concurrentLimit);

            var exceptColumns = data.exceptColumns;
            foreach (var columnIndex in exceptColumns ?? Enumerable.Empty<int>())
            {
                if (columnIndex < this.grid.ColumnCount)
                {
                    mechanic.setColumnSpawnable (columnIndex, false);
                }
            }
        }
    }

    /// <summary>
    /// Compares the row's first field with the expected number. It returns false when that field is
    /// missing, and int.Parse throws if the field isn't an integer.
    /// </summary>
    private bool assertLevelNumber (int expectedLevelNumber, DataRow levelGridLayoutDataRow)
    {
        bool result = false;

        DataRowItem levelNumberItem = levelGridLayoutDataRow [(int) DataRowField.LEVEL_NUMBER];
        if (levelNumberItem != null)
        {
            int parsedLevelNumber = int.Parse (levelNumberItem.Value);
            result = (expectedLevelNumber == parsedLevelNumber);
        }

        return result;
    }

    /// <summary>
    /// Reads width and height from fields 1 and 2, leaving both at 0 unless both fields exist.
    /// byte.Parse throws for values above 255 or for non-numeric text.
    /// </summary>
    private void fetchGridSize (DataRow gridLayoutDataRow, out byte gridWidth, out byte gridHeight)
    {
        gridWidth = 0;
        gridHeight = 0;

        DataRowItem gridWidthItem = gridLayoutDataRow [(int) DataRowField.GRID_WIDTH];
        DataRowItem gridHeightItem = gridLayoutDataRow [(int) DataRowField.GRID_HEIGHT];
        if ((gridWidthItem != null) && (gridHeightItem != null))
        {
            gridWidth = byte.Parse (gridWidthItem.Value);
            gridHeight = byte.Parse (gridHeightItem.Value);
        }
    }

    /// <summary>
    /// Pool for simple elements, grown by one grid's cell count before any cell is cast.
    /// </summary>
    [Inject (ElementType.SIMPLE)]
    public IPool elementSimplePool { get; set; }

    /// <summary>
    /// Pool keyed by ElementType.NONE, grown by the cell count once the starting layout is
    /// validated.
    /// </summary>
    [Inject (ElementType.NONE)]
    public IPool elementSpawnPool { get; set; }

    /// <summary>
    /// Fills the grid from one layout row. The row needs at least RowCount × ColumnCount fields (81
    /// for a 9×9 level), and grid.init must accept the size. Otherwise nothing is placed and false
    /// is returned; LoadGrid ignores the result.
    /// </summary>
    private bool initGrid (DataRow gridLayout)
    {
        bool result = false;

        if (gridLayout != null)
        {
            var gridSize = levelData.RowCount * levelData.ColumnCount;
            if ((gridLayout.Count >= gridSize) && grid.init (levelData.RowCount, levelData.ColumnCount))
            {
                var gridCount = grid.ColumnCount * grid.RowCount;

                this.elementSimplePool.Add (gridCount);

                // Columns run from index 0 and rows from the highest index down to 0. Cells the
                // grid returns as null are skipped. A cell with empty text runs no handler, since
                // every pattern needs at least one character.
                for (int columnIndex = 0; columnIndex < grid.ColumnCount; columnIndex++)
                {
                    for (int rowIndex = grid.RowCount - 1; rowIndex >= 0; --rowIndex)
                    {
                        Grid.Cell cell = grid [rowIndex, columnIndex];
                        if (cell != null)
                        {
                            string cellDescriptors = getCellDescriptors (cell.RC, gridLayout);
                            castCell (cell, cellDescriptors);
                        }
                    }
                }

                // Runs only after every cell is cast, so match checks see the complete starting
                // layout.
                validateGrid ();

                this.elementSpawnPool.Add (gridCount);

                // Passes the finished grid to the bonus-room counter only when its instance
                // exists.
                HDBonusRoomBeanCounter.instance?.PushBeans(this.grid);

                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// Re-rolls registered elements until none starts in a match. For each registered holder, it
    /// looks up the current element, saves any container it has (such as a bubble) and detaches it.
    /// While grid.HasMatches reports a match, the element is deleted and the stored factory is
    /// called again, creating and placing a replacement. The loop ends only when the factory yields
    /// an element with no match; that element then gets the saved container back.
    /// </summary>
    private void validateGrid()
    {
        // Iterates a snapshot of the registry, which is cleared once every entry has been
        // processed.
        List<KeyValuePair<CellHolder, ElementCreateFunc>> list = new List<KeyValuePair<CellHolder, ElementCreateFunc>>(elementCreateFuncByCellHolderMap);
        foreach (KeyValuePair<CellHolder, ElementCreateFunc> pair in list)
        {
            CellHolder cellHolder = pair.Key;
            ElementCreateFunc elementCreateFunc = pair.Value;
            if (elementCreateFunc != null && cellHolder != CellHolder.Undefined)
            {
                IElement container = grid.getElement(cellHolder);
                IElement container2 = container?.GetContainer();
                if (container != null)
                {
                    container.SetContainer(null);
                }
                do
                {
                    if (container == null)
                    {
                        container = elementCreateFunc();
                    }
                    if (grid.HasMatches(container, null))
                    {
                        grid.DeleteElement(container);
                        container = null;
                    }
                }
                while (container == null);
                if (container != null)
                {
                    container.SetContainer(container2);
                }
            }
        }
        this.elementCreateFuncByCellHolderMap.Clear();
    }

    /// <summary>
    /// Calls the factory at once, so the element is created and placed during castCell. Only
    /// IElementMatchable results with noMatchAssert true are queued for validateGrid, keyed by
    /// their holder.
    /// </summary>
    private void createElement(ElementCreateFunc elementCreateFunc, bool noMatchAssert = true)
    {
        if (elementCreateFunc != null)
        {
            var element = elementCreateFunc();
            // collect assertion
            if ((element is IElementMatchable) && noMatchAssert)
            {
                this.elementCreateFuncByCellHolderMap [element.Holder] = elementCreateFunc;
            }
        }
    }

    /// <summary>
    /// Maps the cell's row and column to a field index through LevelConfig.getLayoutCellIndex; an
    /// index outside the row gives an empty string.
    /// </summary>
    private string getCellDescriptors (CellRC rc, DataRow gridLayout)
    {
        var descriptors = string.Empty;

        if (gridLayout != null)
        {
            var layoutCellIndex = LevelConfig.getLayoutCellIndex (rc, grid.RowCount, grid.ColumnCount);
            if ((layoutCellIndex >= 0) && (layoutCellIndex < gridLayout.Count))
            {
                descriptors = gridLayout[layoutCellIndex].Value;
            }
        }

        return descriptors;
    }

    /// <summary>
    /// Tests every pattern against the cell text and runs each handler whose pattern matches,
    /// passing only that pattern's first match. A text such as "j2.3" fires both the jelly handler
    /// (with "j2") and the simple-element handler (with ".3"). A code repeated in one field fires
    /// its handler only once.
    /// </summary>
    private void castCell (Grid.Cell cell, string cellDescriptors)
    {
        if (cell != null)
        {
            foreach (var keyValue in cellCastByDescriptorPatternMap)
            {
                Regex descriptorPattern = keyValue.Key;
                if (descriptorPattern != null)
                {
                    var match = descriptorPattern.Match (cellDescriptors);
                    if (match.Success)
                    {
                        keyValue.Value (cell, match.Value, cellDescriptors);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps one element per layer of a cell and combines with what is already there in four cases.
    /// An existing cageable takes the new element as its protegee and stays. A new cageable takes
    /// the existing element as protegee and replaces it. A bubble added over a simple element
    /// becomes that element's container. A simple element added over a bubble takes the bubble as
    /// container and replaces it.
    /// </summary>
    private void setCellElement (IElement newElement, Grid.Cell cell)
    {
        if ((cell != null) && (newElement != null))
        {
            var layer = newElement.LayerDefault;

            // this guarantees only 1 element in a cell
            var existingElement = grid.getElement (cell.RC, layer);
            if (existingElement != null)
            {
                // only a few use case is supported here
                if (existingElement is IElementCageable)
                {
                    (existingElement as IElementCageable).setProtegee (newElement);
                    newElement = existingElement;
                }
                else if (newElement is IElementCageable)
                {
                    grid.setElement (null, existingElement.Holder);
                    (newElement as IElementCageable).setProtegee (existingElement);
                }
                else if (newElement is ElementBubble && existingElement is ElementSimple)
                {
                    (existingElement as ElementSimple).SetContainer (newElement);
                    newElement = existingElement;
                }
                else if (existingElement is ElementBubble && newElement is ElementSimple)
                {
                    grid.setElement (null, existingElement.Holder);
                    (newElement as ElementSimple).SetContainer (existingElement);
                }
            }

            // When the existing element absorbed the new one, it already sits in the cell, so
            // nothing is set.
            if (newElement != existingElement)
            {
                if (newElement != null)
                {
                    // An element larger than one cell clears every element on its layer in the
                    // block it covers. Offset x runs from -(width-1) to 0 and y from 0 to
                    // height-1, so a 2×2 element clears four positions, including this cell.
                    var spawnerSize = newElement.Size;
                    var offset = Vector2.zero;

                    while (((spawnerSize.height > 1) || (spawnerSize.width > 1)) && ((int) offset.y < spawnerSize.height))
                    {
                        offset.x = -spawnerSize.width + 1;

                        while ((int) offset.x <= 0)
                        {
                            var relatedElement = grid.getElement ((CellRC) ((Vector2) cell.RC + offset), layer);
                            if (relatedElement != null)
                            {
                                grid.DeleteElement (relatedElement);
                            }

                            offset.x += 1;
                        }

                        offset.y += 1;
                    }
                }

                grid.setElement (newElement, cell.RC, layer);
            }
        }
    }

    /// <summary>
    /// The optional digit after j gives the jelly layer count passed to createJelly; "j" alone
    /// passes 0.
    /// </summary>
    private void SetJelly (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int jellyLayer = parseNumber (descriptor, 0);

        var newElement = elementCreator.createJelly (jellyLayer);
        setCellElement (newElement, cell);
    }

    /// <summary>
    /// Any digit after the ^ code is matched but ignored; the same holds for the other booster
    /// codes.
    /// </summary>
    private void setBoosterStripeVertical (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createBooster (BoosterType.STRIPE_VERTICAL);
        setCellElement (newElement, cell);
    }

    private void setBoosterStripeHorizontal (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createBooster (BoosterType.STRIPE_HORIZONTAL);
        setCellElement (newElement, cell);
    }

    private void setBoosterDiagonals (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createBooster (BoosterType.DIAGONALS);
        setCellElement (newElement, cell);
    }

    private void setBoosterSquare (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createBooster (BoosterType.SQUARE);
        setCellElement (newElement, cell);
    }
                
    private void SetBoosterFlyer (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createBooster (BoosterType.FLYER);
        setCellElement (newElement, cell);
    }

    private void setBoosterSuperColor (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createBooster (BoosterType.SUPER_COLOR);
        setCellElement (newElement, cell);
    }


    /// <summary>
    /// Returns the first run of digits in input, or defaultValue when there is none. "PAPLLB12"
    /// gives 12 and "c" gives the default. A digit run too large for int makes int.Parse throw.
    /// </summary>
    private int parseNumber (string input, int defaultValue = 0)
    {
        int value = defaultValue;
        var match = numberRegex.Match (input);
        if (match.Success)
        {
            value = int.Parse (match.Value);
        }

        return value;
    }

    /// <summary>
    /// Returns every run of digits in order, so "a1b22" gives [1, 22]; input with no digits gives
    /// an empty array.
    /// </summary>
    private int[] parseNumberList (string input)
    {
        List<int> numbers = new List<int> ();
        foreach (Match match in numberRegex.Matches (input))
        {
            numbers.Add (int.Parse (match.Value));
        }

        return numbers.ToArray ();
    }

    /// <summary>
    /// Reads the first number as an ElementColor and falls back to NONE when that value isn't
    /// defined in the enum. ".3" gives color 3 if defined; a code with no digit yields the enum's
    /// value for 0 if that is defined.
    /// </summary>
    private ElementColor parseColor (string input)
    {
        int value = parseNumber (input, 0);
        if (!Enum.IsDefined (typeof (ElementColor), value))
        {
            return ElementColor.NONE;
        }

        return (ElementColor)value;
    }

    /// <summary>
    /// Returns the placed element so the closure in setSimpleElement fits ElementCreateFunc.
    /// </summary>
    private IElement createSimpleElement (ElementColor color, Grid.Cell cell)
    {
        var newElement = elementCreator.createSimpleElement (color);
        setCellElement (newElement, cell);
        return newElement;
    }

    /// <summary>
    /// Only a NONE color registers the factory for validateGrid, so an explicitly colored cell
    /// keeps its authored color even if it starts in a match.
    /// </summary>
    private void setSimpleElement (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var color = parseColor (descriptor);
        createElement (() => createSimpleElement (color, cell), (color == ElementColor.NONE));
    }

    /// <summary>
    /// The _ code removes the cell through grid.dropCell instead of placing an element.
    /// </summary>
    private void dropCell (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        if (cell != null)
        {
            grid.dropCell (cell.RC);
        }
    }
        
    private void setCocos (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createCocos ();
        setCellElement (newElement, cell);
    }

    /// <summary>
    /// The number after b is the hit-point value; "b" alone passes 0 to createBush.
    /// </summary>
    private void setBush (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int hitPoints = parseNumber (descriptor, 0);

        var newElement = elementCreator.createBush (hitPoints);
        setCellElement (newElement, cell);
    }

    private void SetStone (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int hitPoints = parseNumber (descriptor, 0);

        var newElement = elementCreator.createStone (hitPoints);
        setCellElement (newElement, cell);
    }

    private void setChargingFlower (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int hitPoints = parseNumber (descriptor, 0);

        var newElement = mechanicChargingFlower.createElement (hitPoints);
        setCellElement (newElement, cell);
    }

    private void setStoneHead (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createStoneHead ();
        setCellElement (newElement, cell);
    }

    private void setDjembeDrum (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createDjembeDrum ();
        setCellElement (newElement, cell);
    }

    private void setSinkerTurtle (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = this.mechanicSinkerTurtle.Spawn ();
        setCellElement (newElement, cell);
    }

    private void setSinkerSnail (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = this.mechanicSinkerSnail.Spawn ();
        setCellElement (newElement, cell);
    }

    private void setCage (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createCage ();
        setCellElement (newElement, cell);
    }

    private void setSteelCage (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createSteelCage ();
        setCellElement (newElement, cell);
    }

    private void setBee (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = mechanicBeeHoney.spawnBee ();
        setCellElement (newElement, cell);
    }

    private void setBeeHoney (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = mechanicBeeHoney.spawnBeeHoney ();
        setCellElement (newElement, cell);
    }

    private void setFlowerColor (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = elementCreator.createFlowerColor ();
        setCellElement (newElement, cell);
    }

    private void setClam (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var value = parseNumber (descriptor, 0);

        var newElement = mechanicClamPearl.createElement (value);
        setCellElement (newElement, cell);
    }

    /// <summary>
    /// Pearls come from the clam mechanic's spread factory, called with a null argument.
    /// </summary>
    private void setClamPearl (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = mechanicClamPearl.CreateSpread (null);
        setCellElement (newElement, cell);
    }

    private IElement createColorChanging (ElementColor color, Grid.Cell cell)
    {
        var newElement = mechanicColorChanging.createElement (color);
        setCellElement (newElement, cell);

        return newElement;
    }

    /// <summary>
    /// Same flow as setSimpleElement: only a NONE color queues the factory for re-rolling.
    /// </summary>
    private void setChangingColor (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var color = parseColor (descriptor);
        createElement (() => createColorChanging (color, cell), (color == ElementColor.NONE));
    }

    private IElement createChargingCrystal (ElementColor color, Grid.Cell cell)
    {
        var newElement = mechanicChargingBomb.createElement (color);
        setCellElement (newElement, cell);

        return newElement;
    }

    private void setChargingCrystal (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var color = parseColor (descriptor);
        createElement (() => createChargingCrystal (color, cell), (color == ElementColor.NONE));
    }

    private void setSurpriseBox (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = mechanicSurpriseBox.createElement ();
        setCellElement (newElement, cell);
    }

    /// <summary>
    /// Requires an element already on the TOP layer of this cell. The TH code therefore depends on
    /// an element code in the same field being handled earlier in the table's order.
    /// </summary>
    private void setTutorialHighlight (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        this.grid.getElement (cell.RC, ElementLayer.TOP).tutorialType = TutorialType.HIGHLIGHT;
    }

    private void setTutorialSwipe (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        this.grid.getElement (cell.RC, ElementLayer.TOP).tutorialType = TutorialType.SWIPE;
    }

    private void setIce (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = mechanicIce.createIce ();

        setCellElement (newElement, cell);
    }

    private void setIceGenerator (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var newElement = mechanicIce.createIceGenerator ();

        setCellElement (newElement, cell);
    }

    /// <summary>
    /// The number after q is passed to CreateNest as the move count it appears from.
    /// </summary>
    private void setNest (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int appearFromMoves = parseNumber (descriptor, 0);

        var newElement = mechanicEggNest.CreateNest (appearFromMoves);

        setCellElement (newElement, cell);
    }

    private void setNestEgg (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        IElement newElement = mechanicEggNest.Spawn ();

        setCellElement (newElement, cell);
    }

    private void SetChest (Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int level = parseNumber(descriptor, 0);

        IElement newElement = this.elementCreator.CreateChest(level);

        this.setCellElement(newElement, cell);
    }

    /// <summary>
    /// The kakapo color comes from the first number, and "K" alone gives 0. Values not defined in
    /// ElementKakapo.Color fall back to that enum's default.
    /// </summary>
    private void SetKakapo(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int rawColor = this.parseNumber(descriptor);

        ElementKakapo.Color color = Enum.IsDefined(typeof(ElementKakapo.Color), rawColor)
            ? (ElementKakapo.Color)rawColor
            : default(ElementKakapo.Color);
        
        IElement newElement = this.mechanicKakapoFeather.CreateKakapo(color);

        this.setCellElement(newElement, cell);
    }

    private void SetKakapoFeather(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        ElementColor color = this.parseColor(descriptor);

        this.createElement(() => this.CreateKakapoFeather(color, cell), (color == ElementColor.NONE));
    }

    private IElement CreateKakapoFeather(ElementColor color, Grid.Cell cell)
    {
        IElement newElement = this.mechanicKakapoFeather.createElement(color);

        this.setCellElement(newElement, cell);

        return newElement;
    }

    /// <summary>
    /// Direction is inverted from the digit: "FL" or "FL0" gives 1, and any other number, such as
    /// "FL1" or "FL2", gives 0.
    /// </summary>
    private void SetTorch(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int direction = this.parseNumber(descriptor) == 0 ? 1 : 0;
        IElement newElement = this.mechanicTourch.createElement(direction);
        this.setCellElement(newElement, cell);
    }   

    private void SetCalendar(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        IElement newElement = this.mechanicCalendar.createElement();
        this.setCellElement (newElement, cell);
    }   

    private void SetBubbleSponge(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        IElement newElement = this.elementCreator.CreateBubbleSponge();
        this.setCellElement (newElement, cell);
    }   

    private void SetBubble(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        ElementBubble newElement = this.elementCreator.CreateBubble();
        this.setCellElement (newElement, cell);
    }   

    /// <summary>
    /// Treats the GEYSER-keyed mechanic as a MechanicGeyser; the first number from the code becomes
    /// CreateGeyser's first argument.
    /// </summary>
    private void SetGeyser(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int value = parseNumber (descriptor, 0);

        IElement newElement = (mechanicGeyser as MechanicGeyser).CreateGeyser(value, 2);
        
        setCellElement (newElement, cell);
    }

    /// <summary>
    /// The spider is attached to a spider plank instead of being set in the grid when the plank
    /// holds this cell's layer, either directly or as a cage's protegee. Otherwise the spider is
    /// placed normally. If createElement returns something other than an ElementSpider, nothing is
    /// placed.
    /// </summary>
    private void SetSpider(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        IElement newElement = this.mechanicSpider.createElement() as ElementSpider;

        if (cell != null && newElement != null)
        {
            IElement protoElement = grid.getElement (cell.RC, newElement.LayerDefault);
            if (protoElement is IElementCageable)
            {
                protoElement = (protoElement as IElementCageable).getProtegee ();
            }

            if (protoElement is ElementSpiderPlank)
            {
                (protoElement as ElementSpiderPlank).SetSpider (newElement as ElementSpider);
            }
            else
            {
                setCellElement (newElement, cell);
            }
        }
    }

    /// <summary>
    /// Covers the reverse order from SetSpider: a spider already in the cell, bare or caged, is
    /// attached to the new plank. A bare spider is first cleared from the grid so setCellElement
    /// then sets the plank in its place. With a caged spider, the cage takes the plank as its
    /// protegee through setCellElement.
    /// </summary>
    private void SetSpiderPlank(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int availableDays = parseNumber(descriptor, 0);

        IElement newElement = this.mechanicSpider.CreateSpiderPlank(availableDays) as ElementSpiderPlank;

        if (cell != null && newElement != null)
        {
            ElementSpider elementSpider = null;
            var spiderPlankElement = grid.getElement (cell.RC, newElement.LayerDefault);
            if (spiderPlankElement is IElementCageable)
            {
                elementSpider = (spiderPlankElement as IElementCageable).getProtegee () as ElementSpider;
            }
            else
            {
                elementSpider = spiderPlankElement as ElementSpider;
            }

            if (elementSpider != null)
            {
                if (spiderPlankElement == elementSpider)
                {
                    grid.setElement (null, spiderPlankElement.Holder);
                }
                (newElement as ElementSpiderPlank).SetSpider (elementSpider);
            }

            setCellElement (newElement, cell);
        }
    }

	private void SetSpreadingGrass(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        IElement newElement = this.mechanicSpreadingGrass.createElement ();
        setCellElement (newElement, cell);
    }

    /// <summary>
    /// The number after JP is the value passed to CreateJellyChain; "JP" alone passes 0.
    /// </summary>
    private void SetJellyChain(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        int value = parseNumber(descriptor, 0);

        IElement newElement = this.elementCreator. CreateJellyChain (value);
        setCellElement (newElement, cell);
    }

    private void SetFruitPlate(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        IElement newElement = this.elementCreator.CreateFruitPlate ();
        setCellElement (newElement, cell);
    }

	private void SetStoneRock(Grid.Cell cell, string descriptor, string cellDescriptors)
	{
		int value = parseNumber(descriptor, 0);

		IElement newElement = elementCreator.CreateStoneRock(value);
        setCellElement(newElement, cell);
	}

    /// <summary>
    /// Maps the captured character by subtracting 'A', so A to D give 0 to 3 and R gives 17. The
    /// result is kept only if ElementPaperLanternLamp.Color defines it. Otherwise, or when the
    /// pattern doesn't match, null is returned.
    /// </summary>
    private ElementPaperLanternLamp.Color? ParsePaperLanternLampColor (string input)
    {
        ElementPaperLanternLamp.Color? result = null;

        var match = PaperLanternLampColorPattern.Match (input);
        if (match.Success)
        {
            int colorChar = char.Parse (match.Groups ["color"].Value) - 'A'; // [A..D]
            if (Enum.IsDefined(typeof(ElementPaperLanternLamp.Color), colorChar))
            {
                result = (ElementPaperLanternLamp.Color)colorChar;
            }
        }

        return result;
    }

    /// <summary>
    /// Color and day count come from the same matched text: "PAPLLB3" gives color 1 and 3 days. A
    /// null color is passed on unchanged.
    /// </summary>
    private void SetPaperLanternLamp(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var color = this.ParsePaperLanternLampColor (descriptor);
        var days = parseNumber(descriptor, 0);

        IElement newElement = this.mechanicPaperLanternLamp.createElement(color, days);
        setCellElement(newElement, cell);
    }

	private IElement CreateButterfly (ElementColor color, Grid.Cell cell)
	{
		IElement newElement = this.mechanicButterfly.createElement (color);
		setCellElement (newElement, cell);
		return newElement;
	}

    /// <summary>
    /// Same flow as setSimpleElement: only a NONE color queues the factory for validateGrid.
    /// </summary>
    private void SetButterfly(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        var color = this.parseColor (descriptor);
        this.createElement (() => this.CreateButterfly (color, cell), (color == ElementColor.NONE));
    }

    private void SetFireflyJar(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
		IElement newElement = this.mechanicFireflyJar.createElement ();
		setCellElement (newElement, cell);
    }

    private void SetSteelPlate(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        IElement newElement = this.elementCreator.CreateSteelPlate();
        this.setCellElement (newElement, cell);
    }

    /// <summary>
    /// The shelf is placed first, then books are pushed one per layer from the matched digits. The
    /// class [01-69] matches single digits 0 to 6 and 9, so 7 and 8 are skipped without using a
    /// layer. A 0 leaves its layer empty, and a digit not defined in ElementColor becomes color 0.
    /// "BUCSHF10230" gives color 1, empty, color 2, color 3, empty.
    /// </summary>
    private void SetBookshelf(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        HDElementBookshelf newElement = this.elementCreator.CreateBookshelf() as HDElementBookshelf;
        this.setCellElement (newElement, cell);

        MatchCollection matches = Regex.Matches(descriptor, @"[01-69]");

        int layer = 0;
        foreach (Match match in matches)
        {
            if (match.Success)
            {
                int value = Int32.Parse(match.Value);

                ElementColor color = (ElementColor)(Enum.IsDefined(typeof (ElementColor), value)
                    ? value
                    : 0);

                HDElementBook newBook = value == 0
                    ? null
                    : this.elementCreator.CreateBook(color);

                newElement.PushBook(newBook, layer);

                ++layer;
            }
        }
    }

    /// <summary>
    /// The as cast gives null for any other element type, which setCellElement ignores.
    /// </summary>
    private void SetSafeBox(Grid.Cell cell, string descriptor, string cellDescriptors)
    {
        HDElementSafeBox newElement = this.elementCreator.CreateSafeBox() as HDElementSafeBox;

        this.setCellElement (newElement, cell);
    }
}
