// Plays a level in the match scene as the room starts it: the level number in the player's state
// (LevelLoadCommand), the level file loaded (HDRoomRoot.CoroutineLevelPlay), then "match-game" from the
// host's scene list. A test may give its own layout: the level file is then written to a temp folder.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public sealed class MatchBoard
{
	public MatchGameContext Context;
	public Grid Grid;
	public Player Player;

	public T Get<T>() { return Context.injectionBinder.GetInstance<T>(); }

	// rows: top row first, cells separated by spaces (LevelCSVConfigService's codes); goals: "type,amount,...".
	public static string Level(int moves, string goals, params string[] rows) { return Level(moves, goals, "1,2,3,4,5", rows); }
	public static string Level(int moves, string goals, string colors, string[] rows)
	{
		string[][] cells = rows.Select(r => r.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
		string[] g = ((goals == "" ? "ELEMENT_01,99" : goals) + ",,,,,,,").Split(',');  // no goal: won at once
		string json = "{\"moves\":" + moves + ",\"colorsEnum\":\"" + colors + "\",\"dropDowns\":[]";
		for (int i = 0; i < 4; i++) json += ",\"goalType" + (i + 1) + "\":\"" + g[2 * i] + "\",\"goalAmount" + (i + 1) + "\":" + (g[2 * i + 1] == "" ? "0" : g[2 * i + 1]);
		return json + ",\"firstStar\":100,\"secondStar\":200,\"thirdStar\":300,\"gridRow\":" + cells.Length + ",\"gridColumn\":" + cells[0].Length
			+ ",\"layout\":\"" + string.Join(",", cells.Reverse().SelectMany(r => r)) + "\"}";
	}

	// Starts a fresh engine and plays level n (its own level file when json is given). Returns once the
	// level is set up (its tutorial checked) and the board takes a swap.
	public static MatchBoard Play(int n, string json = null, Action<Player> before = null, bool? ready = true)
	{
		string dir = TestEngine.Start();
		if (json != null)
		{
			string res = Path.Combine(dir, "Resources");
			Directory.CreateDirectory(Path.Combine(res, "Data", "Levels"));
			File.WriteAllText(Path.Combine(res, "Data", "Levels", n + ".json"), json);
			Directory.CreateSymbolicLink(Path.Combine(res, "prefab"), Path.Combine(AppContext.BaseDirectory, "Resources", "prefab"));
			EngineHost.ResourcesPath = res;
		}
		UnityEngine.Random.InitState(n);
		PlayerPrefs.SetInt("LastPlayedLevelNumber", n);
		Assert.True(HDGlobal.LevelConfig.Load(n));
		MatchGameRoot.LoadScene();
		EngineHost.Frame();
		var b = new MatchBoard { Context = (MatchGameContext)GameObject.FindObjectOfType<MatchGameRoot>().context };
		b.Grid = b.Get<Grid>();
		b.Player = b.Get<Player>();
		before?.Invoke(b.Player);
		for (int i = 0; i < 900 && !b.Player.IsTutorialViewed(n); i++) EngineHost.Frame();
		b.Settle();
		Assert.True(b.Grid.RowCount > 0 && (ready == null || b.Ready == ready), "board ready: " + b.Ready);
		return b;
	}

	public bool Ready { get { return Grid.IsIdle() && Grid.IsEnabled(); } }

	// Runs frames until the board is idle and takes input again for half a second (a booster's stripe
	// hits after 0.3 s with the board idle meanwhile), at most max frames.
	public void Settle(int max = 900)
	{
		for (int i = 0, calm = 0; i < max && calm < 30; i++) { EngineHost.Frame(); calm = Ready ? calm + 1 : 0; }
	}

	public IElement this[int row, int column] { get { return Grid.getTopElement(new CellRC(row, column)); } }
	public IElement At(int row, int column, ElementLayer layer) { return Grid.getElement(row, column, layer); }

	// A swap as a player drags it on GridView; true when the board took it (the two pieces left their cells).
	public bool Swap(int r1, int c1, int r2, int c2)
	{
		IElement a = this[r1, c1], n = this[r2, c2];
		Drag(Grid, r1, c1, r2, c2);
		Settle();
		return !(OnBoard(a.Token) && a.RC == new CellRC(r1, c1) && OnBoard(n.Token) && n.RC == new CellRC(r2, c2));
	}

	// A tap (press and release over one piece) through GridView's input; true when the piece was hit or went.
	public bool Tap(int r, int c)
	{
		IElement e = this[r, c];
		string before = Describe(e);
		Point(Grid, r, c);
		Input.SetMouseButton(0, true); EngineHost.Frame();
		Input.SetMouseButton(0, false); EngineHost.Frame();
		Settle();
		return !OnBoard(e.Token) || Describe(e) != before;
	}

	// A drag from one piece onto another through GridView's input: press, move, release.
	public static void Drag(Grid grid, int r1, int c1, int r2, int c2)
	{
		Point(grid, r1, c1); Input.SetMouseButton(0, true); EngineHost.Frame();
		Point(grid, r2, c2); EngineHost.Frame();
		Input.SetMouseButton(0, false); EngineHost.Frame();
	}

	// Puts the finger on the screen over the piece at (r, c).
	static void Point(Grid grid, int r, int c)
	{
		PointAt(GameObject.FindObjectOfType<GridView>().GetElementView(grid.getTopElement(new CellRC(r, c)).Token).transform.position);
	}

	// Puts the finger on the screen where the camera shows a world point (the inverse of
	// Camera.ScreenToWorldPoint); the point must lie on the screen.
	public static void PointAt(Vector3 w)
	{
		Camera cam = Camera.main;
		Vector3 p = cam.transform.position;
		float h = cam.orthographicSize, x = ((w.x - p.x) / (h * Screen.width / Screen.height) + 1f) / 2f * Screen.width, y = ((w.y - p.y) / h + 1f) / 2f * Screen.height;
		Assert.True(x >= 0 && x <= Screen.width && y >= 0 && y <= Screen.height, "off the screen: " + x + ", " + y);
		Input.SetMousePosition(new Vector3(x, y));
	}

	public bool OnBoard(Token t) { IElement e = Grid.getElement(t); return e != null && Grid.ContainsElement(e); }

	public int Count(Func<IElement, bool> which) { return Grid.ListElements().Count(e => Grid.ContainsElement(e) && which(e)); }

	public ElementColor Color(int r, int c) { return (this[r, c] as IElementColorable)?.Color ?? ElementColor.NONE; }

	// An element as the tests name it: type, #charge, c<colour>, [caged piece], {container}.
	public static string Describe(IElement e)
	{
		if (e == null) return "-";
		string s = e.Type.ToString();
		if (e is IElementResistible r) s += "#" + r.GetCharge();
		if (e is IElementColorable c) s += "c" + (int)c.Color;
		if (e is IElementCageable cage && cage.getProtegee() != null) s += "[" + Describe(cage.getProtegee()) + "]";
		if (e.GetContainer() != null) s += "{" + e.GetContainer().Type + "}";
		return s;
	}

	// The top and substate elements of a cell: "top/substate".
	public string Cell(int r, int c) { return Describe(At(r, c, ElementLayer.TOP)) + "/" + Describe(At(r, c, ElementLayer.SUBSTATE)); }
}
