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

	// Each code makes its element ("top/substate" at its cell); each has its view but the four that
	// the board view has no pool for (snail, stone head, clam pearl, kakapo feather).
	[Theory]
	[InlineData(".3", "SIMPLEc3/-")]
	[InlineData("^", "BOOSTER_STRIPE_VERTICAL/-")]
	[InlineData(">", "BOOSTER_STRIPE_HORIZONTAL/-")]
	[InlineData("@", "BOOSTER_DIAGONALS/-")]
	[InlineData("o", "BOOSTER_SQUARE/-")]
	[InlineData("RSHP", "BOOSTER_FLYER/-")]
	[InlineData("r", "BOOSTER_SUPER_COLORc")]
	[InlineData(".3j", "SIMPLEc3/JELLY#0")]
	[InlineData(".3j1", "SIMPLEc3/JELLY#1")]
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
		bool noView = e is ElementSinkerSnail || e is ElementBlockerStoneHead || e is ElementClamPearl || e is ElementKakapoFeather;
		Assert.Equal(!noView, Object.FindObjectOfType<GridView>().GetElementView(e.Token) != null);
		if (e.Size.width > 1) Assert.Same(e, b.At(1, 1, e.Layer));
		if (e.Size.height > 1) Assert.Same(e, b.At(2, 2, e.Layer));
	}
}
