using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J13: the layout codes of LevelCSVConfigService and the rules of the elements they make.
public class MatchElementTests
{
	// A 5x5 board: the code at (1,2) (a 2x2 element covers (1..2, 1..2)); the swap (4,2)-(3,2) matches
	// three blue pieces in row 3.
	static MatchBoard Board(string code, int level = 60, string goals = "", bool? ready = true)
	{
		return MatchBoard.Play(level, MatchBoard.Level(9, goals, ". . . . .", ". . " + code + " . .", ". . . . .", ".5 .6 .1 .6 .5", ". . .6 . ."), ready: ready);
	}

	// Each code makes its element ("top/substate" at its cell) and its view.
	[Theory]
	[InlineData(".3j", "SIMPLEc3/JELLY#0")]
	[InlineData("c", "BLOCKER_COCOS#0/-")]
	[InlineData("b2", "BLOCKER_BUSH#2/-")]
	[InlineData("n2", "BLOCKER_STONE#2/-")]
	[InlineData("t", "SINKER_TURTLE/-")]
	[InlineData("s", "SINKER_SNAIL/-")]
	[InlineData("p.3", "CAGE#0[SIMPLEc3]/-")]
	[InlineData("l.3", "STEELCAGE#0[SIMPLEc3]/-")]
	[InlineData("u", "BLOCKER_STONE_HEAD#0/-")]
	[InlineData("d", "BLOCKER_DJEMBE_DRUM#0/-")]
	[InlineData("g1", "BLOCKER_CHARGING_FLOWER#1/-")]
	[InlineData("a", "BEE/-")]
	[InlineData("h", "/BEE_HONEY")]
	[InlineData("f", "COLOR_FLOWER")]
	[InlineData("m", "CLAM#0/-")]
	[InlineData("e", "CLAM_PEARL/-")]
	[InlineData("i3", "COLOR_CHANGINGc3/-")]
	[InlineData("O3", "CHARGING_CRYSTAL#1c3/-")]
	[InlineData("w", "SURPRISE_BOX#0/-")]
	[InlineData("y.3", "ICE#0[SIMPLEc3]/-")]
	[InlineData("z", "ICE_GENERATOR#0/-")]
	[InlineData("q1", "EGG_NEST#1/-")]
	[InlineData("k", "EGG/-")]
	[InlineData("CH1", "CHEST#1/-")]
	[InlineData("K2", "KAKAPO/-")]
	[InlineData("KF3", "KAKAPO_FEATHERc3/-")]
	[InlineData("FL", "TORCH#1/-")]
	[InlineData("CA22", "/CALENDAR")]
	[InlineData("BUBSPNG", "BUBBLE_SPONGE#2/-")]
	[InlineData("BUBBLE.3", "SIMPLEc3{BUBBLE}/-")]
	[InlineData("GSR", "GEYSER#2/-")]
	[InlineData("SPD", "SPIDER#0/-")]
	[InlineData("PLN2", "SPIDER_PLANK#2/-")]
	[InlineData("SPRDJ", "/SPREADING_GRASS")]
	[InlineData("JP.3", "JELLY_CHAIN#0[SIMPLEc3]/-")]
	[InlineData("FRUPLA", "FRUIT_PLATE#5/-")]
	[InlineData("STNDBL2", "STONE_ROCK#2/-")]
	[InlineData("PAPLLB2", "PAPER_LANTERN_LAMP")]
	[InlineData("LEPERA3", "BUTTERFLYc3/-")]
	[InlineData("FIFYJA", "FIREFLY_JAR")]
	[InlineData("SELPLA", "STEEL_PLATE#0/-")]
	[InlineData("BUCSHF12000", "BOOKSHELF")]
	[InlineData("SPHBXS", "SAFEBOX")]
	public void J13_SpecialElements(string code, string made)
	{
		var b = Board(code, ready: null);
		string cell = b.Cell(1, 2);
		Assert.True(made.StartsWith("/") ? cell.EndsWith(made) : cell.StartsWith(made), code + " made " + cell);
		IElement e = b.At(1, 2, made.StartsWith("/") ? ElementLayer.SUBSTATE : ElementLayer.TOP);
		Assert.NotNull(Object.FindObjectOfType<GridView>().GetElementView(e.Token));
		if (e.Size.width > 1) Assert.Same(e, b.At(1, 1, e.Layer));
		if (e.Size.height > 1) Assert.Same(e, b.At(2, 2, e.Layer));
	}

	// The element at (2,2) of a 5x5 board with a blue match ready in row 3 below it (swap (4,2)-(3,2)),
	// or a rocket at (0,2) whose column runs through it; what it is after (by its token), "gone" when off
	// the board.
	static string After(string code, bool rocket, out MatchBoard b, string goals = "")
	{
		b = MatchBoard.Play(61, MatchBoard.Level(9, goals, ". . " + (rocket ? "^" : ".") + " . .", ". . . . .", ". . " + code + " . .", ".5 .6 .1 .6 .5", ". . .6 . ."), ready: null);
		Token t = (b.At(2, 2, ElementLayer.TOP) ?? b.At(2, 2, ElementLayer.SUBSTATE)).Token;
		Assert.True(rocket ? b.Tap(0, 2) : b.Swap(4, 2, 3, 2));
		return b.OnBoard(t) ? MatchBoard.Describe(b.Grid.getElement(t)) : "gone";
	}

	// A match beside a blocker takes one charge (cocos have none: cleared; a crystal only from a match
	// of its colour); steel and stone, the kakapo, drums and bookshelves take nothing from matches; a
	// caged piece stays caged.
	[Theory]
	[InlineData("b2", "BLOCKER_BUSH#1")]
	[InlineData("g2", "BLOCKER_CHARGING_FLOWER#1")]
	[InlineData("FIFYJA", "FIREFLY_JAR#1")]
	[InlineData("PLN2", "SPIDER_PLANK#1")]
	[InlineData("CH1", "CHEST#0")]
	[InlineData("SPHBXS", "SAFEBOX#0")]
	[InlineData("f", "COLOR_FLOWER#5")]
	[InlineData("PAPLLB2", "PAPER_LANTERN_LAMP#0")]
	[InlineData("c", "gone")]
	[InlineData("O6", "CHARGING_CRYSTAL#0c6")]
	[InlineData("O3", "CHARGING_CRYSTAL#1c3")]
	[InlineData("SELPLA", "STEEL_PLATE#0")]
	[InlineData("u", "BLOCKER_STONE_HEAD#0")]
	[InlineData("K2", "KAKAPO")]
	[InlineData("d", "BLOCKER_DJEMBE_DRUM#0")]
	[InlineData("BUCSHF12000", "BOOKSHELF#2")]
	[InlineData("l.3", "STEELCAGE#0[SIMPLEc3]")]
	[InlineData("JP.3", "JELLY_CHAIN#0[SIMPLEc3]")]
	public void Element_HitByAMatchBeside(string code, string after)
	{
		Assert.Equal(after, After(code, false, out _));
	}

	// A rocket's hit breaks what matches cannot: steel plates, steel cages, jelly chains. A clam without
	// charge is recharged as it spreads its pearls (each shown) once the turn ends.
	[Theory]
	[InlineData("SELPLA", "gone")]
	[InlineData("m", "CLAM#1")]
	[InlineData("b1", "BLOCKER_BUSH#0")]
	[InlineData("u", "BLOCKER_STONE_HEAD#0")]
	public void Element_HitByABooster(string code, string after)
	{
		Assert.Equal(after, After(code, true, out MatchBoard b));
		GridView view = Object.FindObjectOfType<GridView>();
		Assert.All(b.Grid.ListElements().Where(e => b.OnBoard(e.Token)), e => Assert.NotNull(view.GetElementView(e.Token)));
		Assert.Equal(code == "m" ? 3 : 0, b.Count(e => e is ElementClamPearl));
	}

	// A crystal at zero charge (a match of its colour took its charge) goes when a rocket hits it, and
	// the board settles.
	[Fact]
	public void Element_ChargingCrystalAtZeroGoes()
	{
		var b = MatchBoard.Play(61, MatchBoard.Level(9, "", ". . ^ . .", ". . . . .", ". . O6 . .", ".5 .6 .1 .6 .5", ". . .6 . ."), ready: null);
		IElement crystal = b.At(2, 2, ElementLayer.TOP);
		Assert.True(b.Swap(4, 2, 3, 2));
		Assert.Equal("CHARGING_CRYSTAL#0c6", MatchBoard.Describe(crystal));
		CellRC rocket = b.Grid.ListElements().Single(e => b.OnBoard(e.Token) && e is IBoostable).RC;
		Assert.True(b.Tap(rocket.row, rocket.column));
		Assert.False(b.OnBoard(crystal.Token));
		Assert.True(b.Ready);
	}

	// A cage, ice or a jelly chain that breaks leaves its piece on the board; an empty one goes and its
	// cell is refilled.
	[Theory]
	[InlineData("p.3", false)]
	[InlineData("y.3", false)]
	[InlineData("l.3", true)]
	[InlineData("JP.3", true)]
	[InlineData("p", false)]
	public void Element_CageFreesItsPiece(string code, bool rocket)
	{
		var b = MatchBoard.Play(62, MatchBoard.Level(9, "", ". . " + (rocket ? "^" : ".") + " . .", ". . . . .", ". . " + code + " . .", ".5 .6 .1 .6 .5", ". . .6 . ."));
		IElement cage = b.At(2, 2, ElementLayer.TOP);
		IElement piece = (cage as IElementCageable)?.getProtegee() ?? cage;
		Assert.True(rocket ? b.Tap(0, 2) : b.Swap(4, 2, 3, 2));
		if (!rocket && piece != cage)
		{
			Assert.True(b.OnBoard(piece.Token));
			Assert.Equal("SIMPLEc3", MatchBoard.Describe(piece));
		}
		Assert.Equal(0, b.Count(e => e is IElementCageable || e.GetContainer() != null));
		Assert.Equal(8, b.Player.Moves);
		Assert.Equal(25, b.Count(e => e.Layer == ElementLayer.TOP));
		Assert.True(b.Ready);
	}

	// Collected pieces count for their goal: a drum each time it is hit (it stays), a chest when hit
	// empty.
	[Theory]
	[InlineData("d", "ELEMENT_DJEMBE_DRUM,3", ElementType.BLOCKER_DJEMBE_DRUM, 2)]
	[InlineData("CH", "ELEMENT_CHEST_GEM,3", ElementType.CHEST, 2)]
	public void Element_CountsForItsGoal(string code, string goals, ElementType type, int rest)
	{
		Assert.NotEqual("gone", After(code, false, out MatchBoard b, goals));
		EngineHost.RunFrames(120);
		Assert.Equal(rest, HDGlobal.LevelConfig.Objective.getGoalRest(new GoalDescriptor(type)));
	}

	// Bees match only bees; matched, each leaves honey under it.
	[Fact]
	public void Element_BeesLeaveHoney()
	{
		var b = MatchBoard.Play(67, MatchBoard.Level(9, "", ". . . . .", ". . . . .", ". . a . .", ".5 a .1 a .5", ". . . . ."));
		Assert.True(b.Swap(2, 2, 3, 2));
		Assert.Equal(0, b.Count(e => e.Type == ElementType.BEE));
		Assert.All(new[] { 1, 2, 3 }, c => Assert.IsType<ElementBeeHoney>(b.At(3, c, ElementLayer.SUBSTATE)));
	}

	// The level's end: frames until its pop-up opens (won or out of moves).
	static PopupView LevelEnd(MatchBoard b)
	{
		var popups = b.Get<Stack<PopupView>>();
		for (int i = 0; i < 600 && popups.Count == 0; i++) EngineHost.Frame();
		return popups.FirstOrDefault();
	}

	// A booster's hit that changes nothing ends, and the turn goes on: the row stripe through the piece
	// clears the two reds of the goal and the level is won. The piece: a turtle or an egg that its
	// mechanic holds, a nest (only an egg fills it), an ice generator, a colour flower (a stripe has no
	// colour), a stone head, a lit torch (the one at the bottom is not).
	[Theory]
	[InlineData("t")]
	[InlineData("k")]
	[InlineData("q1")]
	[InlineData("z")]
	[InlineData("f")]
	[InlineData("u")]
	[InlineData("FL1")]
	public void Element_HitThatChangesNothingEnds(string code)
	{
		var b = MatchBoard.Play(68, MatchBoard.Level(5, "ELEMENT_01,2", "2,3,4,5", new[] { ". . . . .", ". . . . .", "> .1 " + code + " .1 .", ". . . . .", ". . . . FL" }));
		Assert.True(b.Tap(2, 0));
		Assert.IsType<LevelCompletedView>(LevelEnd(b));
	}

	// A piece that its mechanic clears while passive counts for its goal and leaves the grid, and the
	// level is won as its goals say: two turtles that reach the bottom row one after the other, two eggs
	// that a nest catches (full, it goes too), a lone torch lit by the match beside it, a calendar (under
	// (2..3, 1..2), none of its cells under a bush or stone) at the end of the turn.
	[Theory]
	[InlineData("t", "t", "ELEMENT_TURTLE,2", "")]
	[InlineData("k", "k", "ELEMENT_NEST,1", ". . q1 . .")]
	[InlineData(".", "FL", "ELEMENT_TORCH,1", "")]
	[InlineData(".", "CA22", "ELEMENT_CALENDAR,1", "")]
	public void Element_ClearedByItsMechanicLeavesTheGrid(string at12, string at22, string goals, string below)
	{
		var rows = new List<string> { ". . . . .", ". . " + at12 + " . .", ". . " + at22 + " .6 .", ".5 .6 .6 .1 .5" };
		if (below != "") rows.Add(below);
		var b = MatchBoard.Play(69, MatchBoard.Level(2, goals, rows.ToArray()));
		Token t = (b.At(2, 2, ElementLayer.SUBSTATE) ?? b[2, 2]).Token;
		Assert.True(b.Swap(2, 3, 3, 3));
		Assert.IsType<LevelCompletedView>(LevelEnd(b));
		Assert.False(b.OnBoard(t));
	}

	// Pearls, a snail, a stone head and a kakapo whose feathers also drop in, each shown, played to the
	// win: the kakapo tapped before it has moved, three pearls matched, the snail taken at the bottom
	// row, a matched feather sends the kakapo to the top, where it leaves; the stone head stays.
	[Fact]
	public void Element_SnailStoneHeadPearlsAndKakapoPlayedToTheWin()
	{
		var b = MatchBoard.Play(68, MatchBoard.Level(9, "ELEMENT_PEARL,3,ELEMENT_KAKAPO,1", ".1 .2 e e .3 .4 .5", ".3 .6 .1 .2 e K .1",
			".5 KF6 .5 .3 .4 .1 .2", ".6 .5 s .6 .5 .2 .3", ".4 .1 .6 .1 .6 .3 u").Replace("\"dropDowns\":[]",
			"\"dropDowns\":[{\"type\":\"ELEMENT_KAKAPO_FEATHER\",\"concurrents\":2,\"probability\":100}]"));
		var view = Object.FindObjectOfType<GridView>();
		IElement snail = b[3, 2], stoneHead = b[4, 6];
		Assert.False(b.Tap(1, 5));
		Assert.True(b.Swap(1, 4, 0, 4));
		Assert.Equal(0, b.Count(e => e is ElementClamPearl));
		Assert.Equal(2, b.Count(e => e is ElementKakapoFeather));   // one dropped in
		Assert.All(b.Grid.ListElements().Where(e => b.OnBoard(e.Token)), e => Assert.NotNull(view.GetElementView(e.Token)));
		Assert.True(b.Swap(3, 3, 4, 3));
		Assert.False(((ElementSinkerSnail)snail).mechanic.Contains(snail));   // taken at the bottom row
		Assert.True(b.Swap(3, 0, 3, 1));
		Assert.IsType<LevelCompletedView>(LevelEnd(b));
		Assert.Equal(0, b.Count(e => e is ElementKakapo));
		Assert.NotNull(view.GetElementView(stoneHead.Token));
	}

	// A matched feather sends its kakapo a cell up, its view with it, and the board is refilled.
	[Fact]
	public void Element_KakapoClimbsWhenItsFeatherIsMatched()
	{
		var b = MatchBoard.Play(72, MatchBoard.Level(9, "", ". . . . .", ". . . . .", ". . . . .", ". K .6 .5 .", ".4 KF6 .2 .6 .5"));
		IElement kakapo = b[3, 1];
		Assert.True(b.Swap(3, 2, 4, 2));
		Assert.Equal(new CellRC(2, 1), kakapo.RC);
		GridView view = Object.FindObjectOfType<GridView>();
		Assert.Equal(view.GetElementView(b[2, 0].Token).transform.position.y, view.GetElementView(kakapo.Token).transform.position.y);
		Assert.Equal(25, b.Count(e => e.Layer == ElementLayer.TOP));
	}

	// Grass under a matched piece spreads to the other cells of the match; a bubble goes with its piece.
	[Fact]
	public void Element_GrassSpreadsAndBubblesPop()
	{
		var b = MatchBoard.Play(64, MatchBoard.Level(9, "ELEMENT_SPREADING_JELLY,9", ". . . . .", ". . . . .", ". . .6 . .", ".5 .6SPRDJ .1 .6BUBBLE .5", ". . . . ."));
		Assert.Equal(1, b.Count(e => e.GetContainer() is ElementBubble));
		Assert.True(b.Swap(2, 2, 3, 2));
		Assert.Equal(3, b.Count(e => e.Type == ElementType.SPREADING_GRASS));
		Assert.All(new[] { 1, 2, 3 }, c => Assert.IsType<ElementSpreadingGrass>(b.At(3, c, ElementLayer.SUBSTATE)));
		Assert.Equal(0, b.Count(e => e.GetContainer() != null || e.Type == ElementType.BUBBLE));
	}

	// After a turn a spider moves onto the free plank beside its own with the highest charge (here the
	// charge-2 plank on its left, seen before the charge-1 one on its right, onto which it may not step).
	[Fact]
	public void Element_SpiderTakesTheHighestPlank()
	{
		var b = MatchBoard.Play(71, MatchBoard.Level(9, "", ". . .6 . .", ".5 .6 .1 .6 .5", ". . . . .", ". . . . .", ". PLN2 SPDPLN2 PLN1 ."));
		Assert.True(b.Swap(0, 2, 1, 2));
		Assert.True(((ElementSpiderPlank)b.At(4, 1, ElementLayer.TOP)).ContainsSpider());
	}

	// A hit surprise box turns into a booster or a cocos; an egg that falls onto a nest fills it; a
	// colour-changing piece takes a new colour after each turn.
	[Fact]
	public void Element_SurpriseBoxEggAndColourChanger()
	{
		Assert.Equal("gone", After("w", false, out MatchBoard b));
		Assert.Equal(1, b.Count(e => e is IBoostable || e.Type == ElementType.BLOCKER_COCOS));

		b = MatchBoard.Play(65, MatchBoard.Level(9, "", ". . . . .", ". . . . .", ". . k .6 .", ".5 .6 .6 .1 .5", ". . q1 . ."), ready: null);
		Assert.True(b.Swap(2, 3, 3, 3));
		EngineHost.RunFrames(120);
		Assert.Equal("EGG_NEST#2", MatchBoard.Describe(b.At(4, 2, ElementLayer.TOP)));

		b = MatchBoard.Play(66, MatchBoard.Level(9, "", ". . . . .", ". . . . .", ". . . . .", ".5 .6 .1 .6 .5", "i3 . .6 . ."));
		var changer = (ElementColorChanging)b[4, 0];
		var colours = new HashSet<ElementColor> { changer.Color };
		Assert.True(b.Swap(4, 2, 3, 2));
		colours.Add(changer.Color);
		Assert.Equal(2, colours.Count);
	}
}
