// A level played from the room (J7) and its ends: won (J17), out of moves (J18), quit (J19).
// Each starts in the room scene of the host's list with its own level 11 and acts through the handlers
// that the room's and the pop-ups' buttons call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelEndTests
{
	// Level 11 (boosters unlocked, no tutorial): 3 x 5 fixed pieces; swapping (1,2) and (2,2) lines up the
	// only three yellows (refills bring none), so a goal of 3 yellows is then met and one of 4 never is.
	static string Level(int moves, int yellows) =>
		"{\"moves\":" + moves + ",\"colorsEnum\":\"1,3,4,5\",\"dropDowns\":[],\"goalType1\":\"ELEMENT_06\",\"goalAmount1\":" + yellows
		+ ",\"goalType2\":\"\",\"goalType3\":\"\",\"goalType4\":\"\",\"reward\":30,\"firstStar\":100,\"secondStar\":200,\"thirdStar\":300,"
		+ "\"gridRow\":3,\"gridColumn\":5,\"layout\":\".3,.1,.2,.4,.1,.2,.2,.4,.1,.3,.1,.3,.1,.3,.1\"}";

	static HDRoomRoot Room => HDRoomRoot.instance;
	static Player Player => Room.player;
	static MatchGameContext Match => (MatchGameContext)GameObject.FindObjectOfType<MatchGameRoot>()?.context;
	static T Get<T>() => Match.injectionBinder.GetInstance<T>();
	static PopupView Top(Stack<PopupView> popups) { EngineHost.RunFrames(30); return popups.FirstOrDefault(p => p != null); }
	static PopupView RoomTop => Top(Room.popup.popups);
	static PopupView MatchTop => Top(Get<Stack<PopupView>>());
	static bool InRoom => SceneManager.GetActiveScene().name == HDRoomRoot.SCENE && Match == null;

	static void Lives(int n) { PlayerPrefs.SetInt("Life", n); PlayerPrefs.SetString("LifeLastIncreasedTime", DateTime.Now.ToBinary().ToString()); }

	// The room with level 11 next (or the one prefs set); the level's file sits in a temp Resources folder
	// beside the game's data.
	static void EnterRoom(string level, Action prefs = null)
	{
		string res = Path.Combine(TestEngine.Start(), "Resources"), game = Path.Combine(AppContext.BaseDirectory, "Resources");
		Directory.CreateDirectory(Path.Combine(res, "Data", "Levels"));
		foreach (string d in new[] { "Localization", "prefab", "Data/Rooms" }) Directory.CreateSymbolicLink(Path.Combine(res, d), Path.Combine(game, d));
		EngineHost.ResourcesPath = res;
		PlayerPrefs.SetInt("LastPlayedLevelNumber", 11);
		prefs?.Invoke();
		File.WriteAllText(Path.Combine(res, "Data", "Levels", PlayerPrefs.GetInt("LastPlayedLevelNumber") + ".json"), level);
		SceneManager.LoadScene(HDRoomRoot.SCENE);
		EngineHost.RunFrames(60);
	}

	// Play in the room, Play in the level detail pop-up, then the board as it takes a swap.
	static Grid Play(string level, Action prefs = null)
	{
		EnterRoom(level, prefs);
		Room.OnLevelPlayClick();
		((LevelDetailView)RoomTop).OnPlay();
		return Board();
	}

	static Grid Board()
	{
		Func<bool> ready = () => Match != null && Get<Grid>().RowCount > 0 && Get<Grid>().IsIdle() && Get<Grid>().IsEnabled();
		for (int i = 0; i < 600 && !ready(); i++) EngineHost.Frame();
		EngineHost.RunFrames(30);
		return Get<Grid>();
	}

	// A swap dragged on GridView (by default the three yellows'), then frames until the level's end
	// opens a pop-up; true when the "You Win" banner showed meanwhile.
	static bool SwapToTheEnd(Grid grid, int r1 = 1, int c1 = 2, int r2 = 2, int c2 = 2)
	{
		MatchBoard.Drag(grid, r1, c1, r2, c2);
		Transform banner = GameObject.FindObjectOfType<GridView>().gYouWin.transform;
		bool shown = false;
		for (int i = 0; i < 300 && Get<Stack<PopupView>>().Count == 0; i++) { EngineHost.Frame(); shown |= banner.localPosition == Vector3.zero; }
		return shown;
	}

	[Fact]
	public void J7_PlayALevelFromTheRoom()
	{
		// below level 10 the detail pop-up's three pre-level boosters are locked
		Func<bool[]> unlocked = () => RoomTop.GetComponentsInChildren<BoosterButtonView>().Select(b => b.GetComponent<Toggle>().enabled).ToArray();
		EnterRoom(Level(20, 3), () => PlayerPrefs.SetInt("LastPlayedLevelNumber", 9));
		Room.OnLevelPlayClick();
		Assert.Equal(new[] { false, false, false }, unlocked());

		// past the last level: more rooms coming soon
		EnterRoom(Level(20, 3), () => PlayerPrefs.SetInt("LastPlayedLevelNumber", 603));
		Room.OnLevelPlayClick();
		Assert.IsType<HDMapRoomComingSoonPopup>(RoomTop).OnCancel();
		Assert.IsNotType<HDMapRoomComingSoonPopup>(RoomTop);

		EnterRoom(Level(20, 3), () => { Lives(0); PlayerPrefs.SetInt("Gem", 25); PlayerPrefs.SetInt("BoosterPRE_LEVEL_EXTRA_MOVES", 1); });
		Room.OnLevelPlayClick();
		var detail = Assert.IsType<LevelDetailView>(RoomTop);
		Assert.Equal(new[] { true, true, true }, unlocked());
		Assert.NotEmpty(GameObject.FindObjectsOfType<HDRoomStuffView>());
		ObjectiveAbstractView goals = ObjectiveAbstractView.current;
		Assert.Same(detail.transform, goals.transform.parent);
		Assert.NotNull(goals.GetGoalView(HDGlobal.LevelConfig.Objective.ToLevelObjectiveData().goals.Single()));
		detail.GetComponentsInChildren<PreLevelExtraMovesButtonView>()[0].OnClick();
		Assert.Contains(BoosterType.PRE_LEVEL_EXTRA_MOVES, Player.GetPreLevelBoosterList());

		// no lives: the life shop (a refill bought there), then the level
		detail.OnPlay();
		Assert.IsType<LifeShopView>(RoomTop).OnItemSelected();
		Assert.IsType<PurchaseCongratsView>(RoomTop).OnCancel();
		Assert.Same(detail, RoomTop);
		Assert.Null(Match);
		detail.OnPlay();
		Grid grid = Board();
		EngineHost.RunFrames(90);   // the extra moves come one by one
		Assert.Equal("match-game", SceneManager.GetActiveScene().name);
		Assert.Empty(GameObject.FindObjectsOfType<HDRoomStuffView>());   // the room's art unloaded beneath
		Assert.Equal((11, 3, 5), (Player.LevelNumber, grid.RowCount, grid.ColumnCount));
		Assert.Equal(25, Player.Moves);   // 20 and the extra moves
		Assert.Empty(Player.GetPreLevelBoosterList());
		Assert.False(Player.HasBoosterAsset(BoosterType.PRE_LEVEL_EXTRA_MOVES, out _));
	}

	[Fact]
	public void J17_WinALevel()
	{
		Grid grid = Play(Level(5, 3), () => PlayerPrefs.SetInt("CoinAmount", 100));
		Assert.True(SwapToTheEnd(grid));
		Assert.IsType<LevelCompletedView>(MatchTop);
		Assert.Equal(100 + 30 + 4 * 5, Player.Coins);   // the level's reward, 5 for each of the 4 moves left
		Assert.Equal((12, 100, 1), (Player.LastPlayedLevelNumber, Player.GetScore(11), Player.GetStars(11)));
		Assert.Equal(12, PlayerPrefs.GetInt("LastPlayedLevelNumber"));

		Input.PressKey(KeyCode.Escape);   // the back key goes on to the room, as Next does
		EngineHost.RunFrames(90);
		Assert.True(InRoom);
		Assert.Equal(150, Player.Coins);
	}

	[Fact]
	public void J18_RunOutOfMoves()
	{
		// moves for gems: too few -> the gem shop; enough -> 5 more moves, no life taken, and the board
		// plays on to the win (the last move was column 4's match of the other colour)
		Grid grid = Play(Level(1, 3), () => { Lives(5); PlayerPrefs.SetInt("Gem", 20); });
		SwapToTheEnd(grid, 1, 3, 1, 4);
		var offer = Assert.IsType<OutOfMovesView>(MatchTop);
		offer.OnPlayOn();
		Assert.IsType<GemShopView>(MatchTop);
		Get<PopupDismissCommand>().Execute();
		Assert.Same(offer, MatchTop);
		Player.Gems = 40;
		offer.OnPlayOn();
		EngineHost.RunFrames(120);
		Assert.Null(MatchTop);
		Assert.Equal((10, 5, 5), (Player.Gems, Player.Moves, Player.Lives));
		Assert.True(grid.IsEnabled());
		Assert.True(SwapToTheEnd(grid));
		Assert.IsType<LevelCompletedView>(MatchTop);

		// failed with the last life: the replay needs one (the life shop); with one the level starts again
		grid = Play(Level(1, 4), () => { Lives(1); PlayerPrefs.SetInt("Gem", 25); });
		SwapToTheEnd(grid);
		Assert.IsType<OutOfMovesView>(MatchTop);
		Input.PressKey(KeyCode.Escape);   // the back key closes the offer as its close button does
		EngineHost.RunFrames(60);
		var failed = Assert.IsType<LevelDetailMatchView>(MatchTop);
		Assert.Equal(0, Player.Lives);
		failed.OnPlay();
		Assert.IsType<LifeShopView>(MatchTop).OnItemSelected();
		Assert.IsType<PurchaseCongratsView>(MatchTop).OnCancel();
		Assert.Equal(5, Player.Lives);
		MatchGameContext first = Match;
		failed.OnPlay();
		grid = Board();
		Assert.NotSame(first, Match);
		Assert.Single(GameObject.FindObjectsOfType<MatchGameRoot>());
		Assert.Equal(("match-game", 1), (SceneManager.GetActiveScene().name, Player.Moves));

		// failed again, quit: back to the room
		SwapToTheEnd(grid);
		((OutOfMovesView)MatchTop).OnClose();
		((LevelDetailMatchView)MatchTop).OnCancel();
		EngineHost.RunFrames(90);
		Assert.True(InRoom);
		Assert.Equal(4, Player.Lives);
	}

	[Fact]
	public void J19_QuitALevel()
	{
		Play(Level(20, 3));
		GameObject.FindObjectOfType<HDLevelView>().OnLevelRollbackButtonClicked();
		Assert.IsType<QuitLevelView>(MatchTop).OnQuit();
		EngineHost.RunFrames(90);
		Assert.True(InRoom);
		Assert.Equal(4, Player.Lives);

		// infinite life on: nothing lost
		TimerUtils.SetTimerExpired(DateTime.Now.AddHours(1), "infinite-life-expired");
		Room.OnLevelPlayClick();
		((LevelDetailView)RoomTop).OnPlay();
		Board();
		GameObject.FindObjectOfType<HDLevelView>().OnLevelRollbackButtonClicked();
		Assert.IsType<QuitLevelView>(MatchTop).OnQuit();
		EngineHost.RunFrames(90);
		Assert.True(InRoom);
		Assert.Equal(4, Player.Lives);
	}
}
