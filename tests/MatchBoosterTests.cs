using System.Collections.Generic;
using System.Linq;
using Xunit;

// Boosters (J12) and hand boosters (J15). A booster at (0,3) of a 7x7 board of stones that take three
// hits (n2): each stone a booster hits is left with one charge, the others keep two. Nothing falls but
// the booster's own cell; the pieces at the bottom left keep a move on the board.
public class MatchBoosterTests
{
	static MatchBoard Stones(int n, string x, string y = "n2", string goals = "", string at36 = "n2", System.Action<Player> before = null)
	{
		var rows = new List<string> { "n2 n2 n2 " + x + " " + y + " n2 n2" };
		for (int r = 1; r < 7; r++) rows.Add(r < 4 ? "n2 n2 n2 n2 n2 n2 " + (r == 3 ? at36 : "n2") : new[] { ".5 .4", ".4 .5", ".4 .5" }[r - 4] + " n2 n2 n2 n2 n2");
		return MatchBoard.Play(n, MatchBoard.Level(9, goals, "1,2,3", rows.ToArray()), before);
	}

	// The cells of "r,c r,c ..." and of whole rows "r,*" and columns "*,c".
	static HashSet<CellRC> Cells(string spec)
	{
		var set = new HashSet<CellRC>();
		foreach (string p in spec.Split(' '))
		{
			string[] rc = p.Split(',');
			for (int r = 0; r < 7; r++)
				for (int c = 0; c < 7; c++)
					if ((rc[0] == "*" || int.Parse(rc[0]) == r) && (rc[1] == "*" || int.Parse(rc[1]) == c)) set.Add(new CellRC(r, c));
		}
		return set;
	}

	static void AssertHit(MatchBoard b, string spec)
	{
		HashSet<CellRC> hit = Cells(spec);
		for (int r = 0; r < 7; r++)
			for (int c = 0; c < 7; c++)
				if (b[r, c] is ElementBlockerStone stone)
					Assert.True(stone.GetCharge() == (hit.Contains(stone.RC) ? 1 : 2), "stone at " + stone.RC);
		Assert.Equal(0, b.Count(e => e is IBoostable));
	}

	[Fact]
	public void J12_FireBoostersAndCombos()
	{
		var b = Stones(44, "^");
		Assert.True(b.Tap(0, 3));
		Assert.Equal(8, b.Player.Moves);
		AssertHit(b, "*,3");

		b = Stones(45, "^", ">");
		Assert.True(b.Swap(0, 4, 0, 3));
		Assert.Equal(8, b.Player.Moves);
		AssertHit(b, "0,* *,3");
	}

	// Tapped: a stripe hits its row or column, diagonals both diagonals, a square the 3x3 around it.
	[Theory]
	[InlineData(">", "0,*")]
	[InlineData("@", "1,2 2,1 3,0 1,4 2,5 3,6")]
	[InlineData("o", "0,2 0,4 1,2 1,3 1,4")]
	public void Booster_HitsItsPattern(string booster, string hit)
	{
		var b = Stones(46, booster);
		Assert.True(b.Tap(0, 3));
		AssertHit(b, hit);
	}

	// Swapped together (the one from (0,4) lands on (0,3), the centre): stripe + square hit three rows
	// and three columns, two squares 5x5, diagonals + stripe a star, diagonals + square a sun.
	[Theory]
	[InlineData("o", ">", "0,* 1,* *,2 *,3 *,4")]
	[InlineData("o", "o", "0,1 0,2 0,4 0,5 1,1 1,2 1,3 1,4 1,5 2,1 2,2 2,3 2,4 2,5")]
	[InlineData("@", "^", "0,* *,3 1,2 2,1 3,0 1,4 2,5 3,6")]
	[InlineData("@", "o", "0,2 1,2 1,3 1,4 2,1 3,0 2,5 3,6")]
	public void Booster_CombosHitTheirPattern(string x, string y, string hit)
	{
		var b = Stones(47, x, y);
		Assert.True(b.Swap(0, 4, 0, 3));
		AssertHit(b, hit);
		Assert.Equal(8, b.Player.Moves);
		Assert.Equal(49, b.Count(e => e.Layer == ElementLayer.TOP));  // the two cells refilled
	}

	// A flyer hits the cells beside it and flies to a goal piece elsewhere.
	[Fact]
	public void Booster_FlyerHitsAGoal()
	{
		var b = Stones(48, "RSHP", "n2", "ELEMENT_COCOS,2", "c");
		var goal = new GoalDescriptor(ElementType.BLOCKER_COCOS);
		Assert.True(b.Tap(0, 3));
		Assert.Equal(1, HDGlobal.LevelConfig.Objective.getGoalRest(goal));
		Assert.Equal(0, b.Count(e => e.Type == ElementType.BLOCKER_COCOS));
		AssertHit(b, "0,2 0,4 1,3");
	}

	// A colour bomb swapped with a piece clears every piece of its own colour; with a stripe those pieces
	// turn into stripes that fire; two colour bombs clear the whole board.
	[Theory]
	[InlineData(".")]
	[InlineData("^")]
	[InlineData("r")]
	public void Booster_ColourBomb(string other)
	{
		var rows = Enumerable.Repeat(". . . . . . .", 7).ToArray();
		rows[3] = ". . . r " + other + " . .";
		var b = MatchBoard.Play(49, MatchBoard.Level(9, "", rows));
		ElementColor colour = ((IElementColorable)b[3, 3]).Color;
		var all = b.Grid.ListElements().Where(e => e.Layer == ElementLayer.TOP).Select(e => (e.Token, e.Type, (e as IElementColorable)?.Color)).ToList();
		Assert.True(b.Swap(3, 4, 3, 3));
		Assert.Equal(8, b.Player.Moves);
		var gone = all.Where(e => !b.OnBoard(e.Token)).ToList();
		Assert.All(all.Where(e => e.Type == ElementType.SIMPLE && e.Item3 == colour), e => Assert.Contains(e, gone));
		if (other == "r") Assert.Equal(all.Count, gone.Count);
		else Assert.True(gone.Count < all.Count);
	}

	// Hand boosters (from level 17 all three): chosen on the panel, then a tap on the board. None costs
	// a move; each use takes one from the player's stock. Hammer: the cell; brush: its row and column;
	// bowl: every piece of the tapped piece's colour (here the one red piece at (0,3)).
	[Fact]
	public void J15_HandBoosters()
	{
		var b = Stones(51, ".1", "n2", "", "n2", p => { p.SetBoosterAsset(BoosterType.HUMMER, 2); p.SetBoosterAsset(BoosterType.BRUSH, 1); p.SetBoosterAsset(BoosterType.BOWL, 1); });
		var panel = UnityEngine.Object.FindObjectsOfType<HandBoosterAssetView>().ToDictionary(v => v.BoosterType);
		Assert.Equal(new[] { BoosterType.HUMMER, BoosterType.BRUSH, BoosterType.BOWL }.OrderBy(t => t), panel.Keys.OrderBy(t => t));

		panel[BoosterType.HUMMER].OnSelect();
		Assert.True(b.Tap(2, 3));
		AssertHit(b, "2,3");
		b.Player.HasBoosterAsset(BoosterType.HUMMER, out int hammers);
		Assert.Equal(1, hammers);

		panel[BoosterType.BRUSH].OnSelect();
		Assert.True(b.Tap(1, 5));
		AssertHit(b, "2,3 1,* *,5");

		Token red = b[0, 3].Token;
		panel[BoosterType.BOWL].OnSelect();
		Assert.True(b.Tap(0, 3));
		Assert.False(b.OnBoard(red));
		AssertHit(b, "2,3 1,* *,5");
		Assert.Equal(9, b.Player.Moves);

		panel[BoosterType.BOWL].OnSelect();  // none left: the booster shop
		Assert.Equal(BoosterType.BOWL, NewBoosterShopView.boosterType);
		Assert.IsType<NewBoosterShopView>(b.Get<Stack<PopupView>>().Peek());
	}
}
