using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
	static readonly GoalDescriptor Yellow = new GoalDescriptor(ElementType.SIMPLE, (int)ElementColor.YELLOW);

	[Fact]
	public void J8_LoadALevelFile()
	{
		TestEngine.Start();
		LevelConfig config = HDGlobal.LevelConfig;
		Assert.True(config.Load(2, "R"));  // no "2R": the plain level
		Assert.Equal(20, config.Data.moves);
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, config.Data.elementColors);
		Assert.Equal((9, 9), (config.Data.RowCount, config.Data.ColumnCount));
		Assert.Equal(new[] { 800, 1600, 2400 }, config.Data.starScores);
		Assert.Equal(ElementType.NONE, config.Data.spawnableMechanic.elementType);
		Assert.Equal(12, config.Objective.getGoalRest(new GoalDescriptor(ElementType.SIMPLE, (int)ElementColor.ORANGE)));
		Assert.Equal(12, config.Objective.getGoalRest(new GoalDescriptor(ElementType.SIMPLE, (int)ElementColor.PURPLE)));
		Assert.Equal(81, config.levelLayout.Split(',').Length);

		Assert.True(config.Load(3));
		Assert.Equal(27, config.Objective.getGoalRest(new GoalDescriptor(ElementType.JELLY)));
		Assert.False(config.Load(99999));
	}

	// Only the first drop-down is read (probability in %, columns from 1); goal names match in any case.
	[Fact]
	public void LevelFile_DropDownsAndGoalNames()
	{
		string dir = TestEngine.Start();
		string json = MatchBoard.Level(9, "ELEMENT_TURTLE,4,element_nest,2", ". . .").Replace("\"dropDowns\":[]",
			"\"dropDowns\":[{\"type\":\"ELEMENT_TURTLE\",\"concurrents\":2,\"probability\":150,\"exceptColumns\":\"1, 3\"},{\"type\":\"ELEMENT_BEE\"}]");
		System.IO.Directory.CreateDirectory(dir + "/Resources/Data/Levels");
		System.IO.File.WriteAllText(dir + "/Resources/Data/Levels/40.json", json);
		EngineHost.ResourcesPath = dir + "/Resources";
		LevelConfig config = HDGlobal.LevelConfig;
		Assert.True(config.Load(40));
		LevelConfigData.SpawnableMechanic drop = config.Data.spawnableMechanic;
		Assert.Equal((ElementType.SINKER_TURTLE, 2, 1f), (drop.elementType, drop.concurrentLimit, drop.probability));
		Assert.Equal(new[] { 0, 2 }, drop.exceptColumns);
		Assert.Equal(4, config.Objective.getGoalRest(new GoalDescriptor(ElementType.SINKER_TURTLE)));
		Assert.Equal(2, config.Objective.getGoalRest(new GoalDescriptor(ElementType.EGG_NEST, 0, 3)));
		Assert.Equal((1, 3), (config.Data.RowCount, config.Data.ColumnCount));
	}

	[Fact]
	public void J9_BuildTheBoard()
	{
		var b = MatchBoard.Play(3);
		Assert.Equal((9, 9), (b.Grid.RowCount, b.Grid.ColumnCount));
		Assert.False(b.Grid.hasInstantMatches());
		Assert.True(b.Grid.randomCandidateMatches().Success);
		Assert.Null(b.Grid.getCell(new CellRC(0, 0)));
		Assert.Null(b.Grid.getCell(new CellRC(8, 8)));
		Assert.Equal(77, b.Count(e => e.Layer == ElementLayer.TOP));
		Assert.Equal(27, b.Count(e => e.Type == ElementType.JELLY));
		Assert.Equal(ElementType.CAGE, b[7, 4].Type);
		Assert.Equal(ElementType.SIMPLE, ((IElementCageable)b[7, 4]).getProtegee().Type);
		Assert.Equal(25, b.Player.Moves);
		// each piece has its view on the board
		GridView view = Object.FindObjectOfType<GridView>();
		Assert.All(b.Grid.ListElements(), e => Assert.NotNull(view.GetElementView(e.Token)));
	}

	[Fact]
	public void J10_LevelSetup()
	{
		var b = MatchBoard.Play(3, before: p =>
		{
			foreach (var t in new[] { BoosterType.PRE_LEVEL_EXTRA_MOVES, BoosterType.PRE_LEVEL_STRIPE_BOMBS, BoosterType.PRE_LEVEL_SUPER_COLORS })
			{
				p.SetBoosterAsset(t, 2);
				p.AddToPreLevelBoosterList(t);
			}
		});
		Assert.Equal(30, b.Player.Moves);
		Assert.Equal(3, b.Count(e => e.Type == ElementType.BOOSTER_STRIPE_VERTICAL || e.Type == ElementType.BOOSTER_STRIPE_HORIZONTAL));
		Assert.Equal(2, b.Count(e => e.Type == ElementType.BOOSTER_SUPER_COLOR));
		Assert.Empty(b.Player.GetPreLevelBoosterList());
		b.Player.HasBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, out int left);
		Assert.Equal(1, left);

		// no plain piece to turn into a booster: the level still starts, the booster kept
		b = MatchBoard.Play(4, MatchBoard.Level(9, "ELEMENT_01,3", "^ ^ ^", "^ ^ ^", "^ ^ ^"), p =>
		{
			p.SetBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, 1);
			p.AddToPreLevelBoosterList(BoosterType.PRE_LEVEL_STRIPE_BOMBS);
		});
		Assert.Empty(b.Player.GetPreLevelBoosterList());
		Assert.True(b.Player.HasBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, out left) && left == 1);
	}

	[Fact]
	public void ScriptedTutorial_Level1()
	{
		var b = MatchBoard.Play(1);
		var tutorial = Object.FindObjectOfType<TutorialView>();
		Assert.True(b.Get<ViewInterface>().isTutorialActivated());
		Assert.True(tutorial.tutorialShroudGrid.gameObject.activeSelf);
		Assert.False(b.Swap(0, 0, 0, 1));  // not the step's swap
		Assert.Equal(20, b.Player.Moves);
		Assert.True(b.Swap(4, 3, 3, 3));   // the yellow lamps
		Assert.Equal(19, b.Player.Moves);
		Assert.False(b.Get<ViewInterface>().isTutorialActivated());
		Assert.False(tutorial.tutorialShroudGrid.gameObject.activeSelf);
		Assert.Equal(7, HDGlobal.LevelConfig.Objective.getGoalRest(Yellow));
		Assert.True(b.Player.IsTutorialViewed(1));
	}

	[Fact]
	public void ScriptedTutorial_Level2()
	{
		var b = MatchBoard.Play(2);
		Assert.True(b.Swap(4, 1, 5, 1));  // 4 in a row: a rocket
		Assert.Equal(ElementType.BOOSTER_STRIPE_VERTICAL, b[5, 1].Type);
		Assert.False(b.Swap(6, 7, 5, 7));
		Assert.True(b.Tap(5, 1));         // the rocket fires
		Assert.NotEqual(ElementType.BOOSTER_STRIPE_VERTICAL, b[5, 1].Type);
		Assert.True(b.Swap(5, 7, 5, 6));  // 4 in a column: a rocket that falls to (6,7)
		Assert.Equal(ElementType.BOOSTER_STRIPE_HORIZONTAL, b[6, 7].Type);
		Assert.True(b.Swap(6, 7, 5, 7));  // swapped, it fires
		Assert.NotEqual(ElementType.BOOSTER_STRIPE_HORIZONTAL, b[6, 7].Type);
		Assert.Equal(16, b.Player.Moves);
		Assert.Equal("OK", b.Get<ViewInterface>().getCurrentTutorialData().txtButton);
		Object.FindObjectOfType<TutorialShroudGrid>().ButtonClicked();
		Assert.False(b.Get<ViewInterface>().isTutorialActivated());
	}

	[Fact]
	public void J11_SwapTwoPieces()
	{
		var b = MatchBoard.Play(3);
		var swap = FindSwap(b, true);
		var before = Tokens(b).ToDictionary(t => t, t => b.Grid.getElement(t).RC);
		Assert.True(b.Swap(swap.a.RC.row, swap.a.RC.column, swap.b.RC.row, swap.b.RC.column));
		Assert.Equal(24, b.Player.Moves);
		Assert.True(before.Keys.Count(t => !b.OnBoard(t)) >= 3);  // the match is cleared
		// the pieces above it fell in their columns (the swapped ones aside)
		var stayed = before.Where(p => b.OnBoard(p.Key) && p.Key != swap.a.Token && p.Key != swap.b.Token).Select(p => (was: p.Value, now: b.Grid.getElement(p.Key).RC)).ToList();
		Assert.All(stayed, p => Assert.True(p.now.column == p.was.column && p.now.row >= p.was.row, p.was + " -> " + p.now));
		Assert.Contains(stayed, p => p.now.row > p.was.row);
		Assert.Equal(77, b.Count(e => e.Layer == ElementLayer.TOP));        // and refilled
		Assert.False(b.Grid.hasInstantMatches());

		swap = FindSwap(b, false);
		CellRC a = swap.a.RC, c = swap.b.RC;
		Assert.False(b.Swap(a.row, a.column, c.row, c.column));
		Assert.Equal(24, b.Player.Moves);
		Assert.Equal((a, c), (swap.a.RC, swap.b.RC));
	}

	// The blue piece at (r, c) moves into (3,2): 4 in a row makes a stripe across it; 5 in a row a colour
	// bomb; an L (by its corner) or a T (by its stem) a square bomb; a 2x2 a flyer.
	[Theory]
	[InlineData(ElementType.BOOSTER_STRIPE_VERTICAL, 2, 2, ". . . . .|. . .6 . .|.6 .6 .1 .6 .5|. . . . .")]
	[InlineData(ElementType.BOOSTER_STRIPE_HORIZONTAL, 3, 3, ". . . . .|. . .6 . .|. . .1 .6 .|. . .6 . .|. . .6 . .")]
	[InlineData(ElementType.BOOSTER_SUPER_COLOR, 2, 2, ". . . . .|. . .6 . .|.6 .6 .1 .6 .6|. . . . .")]
	[InlineData(ElementType.BOOSTER_SQUARE, 2, 2, ". . . . .|. . .6 . .|. . .1 .6 .6|. . .6 . .|. . .6 . .")]      // L, corner top left
	[InlineData(ElementType.BOOSTER_SQUARE, 2, 2, ". . . . .|. . .6 . .|.6 .6 .1 . .|. . .6 . .|. . .6 . .")]      // L, corner top right
	[InlineData(ElementType.BOOSTER_SQUARE, 4, 2, ". . .6 . .|. . .6 . .|. . .1 .6 .6|. . .6 . .")]                // L, corner bottom left
	[InlineData(ElementType.BOOSTER_SQUARE, 4, 2, ". . .6 . .|. . .6 . .|.6 .6 .1 . .|. . .6 . .")]                // L, corner bottom right
	[InlineData(ElementType.BOOSTER_SQUARE, 2, 2, ". . . . .|. . .6 . .|.4 .6 .1 .6 .4|. .4 .6 .4 .|. . .6 . .")]  // T, stem down
	[InlineData(ElementType.BOOSTER_SQUARE, 4, 2, ". . .6 . .|. . .6 . .|. .6 .1 .6 .|. . .6 . .")]                // T, stem up
	[InlineData(ElementType.BOOSTER_SQUARE, 3, 3, ". . . . .|. . .6 . .|.6 .6 .1 .6 .|. . .6 . .")]                // T, stem left
	[InlineData(ElementType.BOOSTER_SQUARE, 3, 1, ". . . . .|. . .6 . .|. .6 .1 .6 .6|. . .6 . .")]                // T, stem right
	[InlineData(ElementType.BOOSTER_FLYER, 2, 2, ". . . . .|. .4 .6 .4 .|. .6 .1 .5 .|. .6 .6 .4 .")]
	public void Match_ShapeMakesItsBooster(ElementType booster, int r, int c, string rows)
	{
		var b = MatchBoard.Play(42, MatchBoard.Level(9, "", (". . . . .|" + rows).Split('|')));
		Assert.True(b.Swap(r, c, 3, 2));
		Assert.Equal(1, b.Count(e => e.Type == booster));
		Assert.Equal(0, b.Count(e => e.Type == ElementType.SIMPLE && ((IElementColorable)e).Color == ElementColor.BLUE));
	}

	// A piece in a line of three finds that line though its blue region also holds a run of three in
	// another row that does not cross the line's column (as falling pieces can leave them).
	[Fact]
	public void Match_LineBesideARunInAnotherRow()
	{
		var b = MatchBoard.Play(42, MatchBoard.Level(9, "", ". . . . . .", ". . .6 . . .", ". . .6 . . .", ". .6 .1 .6 . .", ". . . .6 .6 .1", ". . . . . .6"));
		b.Grid.swapElement(b[3, 1], b[3, 2]);
		b.Grid.swapElement(b[4, 5], b[5, 5]);
		ElementMatches line = b.Get<ElementMatchesFinder>().Find(b[1, 2]);
		Assert.Equal(MatchShape.VERTICAL, line.Shape);
		Assert.Equal(new[] { b[1, 2], b[2, 2], b[3, 2] }, line.OrderBy(e => e.RC.row));
	}

	// New pieces come in red, orange, purple or green only: the yellow ones are the level's.
	[Fact]
	public void J14_Goals()
	{
		var b = MatchBoard.Play(50, MatchBoard.Level(9, "ELEMENT_06,6", "1,3,4,5", new[] { ". . . . .", ". . . . .", ". . .2 .2 .1", ".2 .2 .1 .3 .2", ".4 .5 .3 .4 .2" }));
		GoalView goal = Object.FindObjectsOfType<GoalView>().Single(g => g.GetElementType() == ElementType.SIMPLE);
		Assert.Equal("6", goal.GetComponentsInChildren<TMPro.TextMeshProUGUI>()[0].text);
		Assert.True(b.Swap(2, 2, 3, 2));
		Assert.Equal(3, HDGlobal.LevelConfig.Objective.getGoalRest(Yellow));
		EngineHost.RunFrames(60);  // the pieces fly to the goal
		Assert.Equal("3", goal.GetComponentsInChildren<TMPro.TextMeshProUGUI>()[0].text);
		Assert.False(HDGlobal.LevelConfig.Objective.checkOnCleared());
		Assert.True(b.Swap(2, 3, 2, 4));
		Assert.Equal(0, HDGlobal.LevelConfig.Objective.getGoalRest(Yellow));
		Assert.True(HDGlobal.LevelConfig.Objective.checkOnCleared());
		EngineHost.RunFrames(600);  // the win banner, then the level-completed pop-up
		Assert.IsType<LevelCompletedView>(b.Get<Stack<PopupView>>().Peek());
	}

	// A board with no move is shuffled into one with a move (the same pieces); one where no order
	// gives a match ends the level.
	[Fact]
	public void J16_Shuffle()
	{
		var b = MatchBoard.Play(52, MatchBoard.Level(9, "", ".1 .2 .1 .2", ".3 .4 .3 .4", ".1 .2 .1 .2", ".3 .4 .3 .4"));
		Assert.True(b.Grid.randomCandidateMatches().Success);
		Assert.False(b.Grid.hasInstantMatches());
		var colours = Enumerable.Range(0, 16).Select(i => b.Color(i / 4, i % 4)).OrderBy(c => c);
		Assert.Equal(new[] { 1, 2, 3, 4 }.SelectMany(c => Enumerable.Repeat((ElementColor)c, 4)), colours);
		Assert.Equal(9, b.Player.Moves);

		b = MatchBoard.Play(53, MatchBoard.Level(9, "", ".1 .2", ".3 .4"), ready: false);
		Assert.IsType<NoMoreAvailableShufflesView>(b.Get<Stack<PopupView>>().Peek());
	}

	internal static HashSet<Token> Tokens(MatchBoard b) { return new HashSet<Token>(b.Grid.ListElements().Where(e => e.Layer == ElementLayer.TOP).Select(e => e.Token)); }

	internal static (IElement a, IElement b) FindSwap(MatchBoard board, bool matching)
	{
		Grid g = board.Grid;
		for (int r = g.RowCount - 1; r >= 0; r--)  // from the bottom up
			for (int c = 0; c + 1 < g.ColumnCount; c++)
			{
				IElement a = board[r, c], n = board[r, c + 1];
				if (!(a is ElementSimple) || !(n is ElementSimple)) continue;
				g.swapElement(a, n);
				bool ok = g.HasMatches(a) || g.HasMatches(n);
				g.swapElement(a, n);
				if (ok == matching) return (a, n);
			}
		return (null, null);
	}
}
