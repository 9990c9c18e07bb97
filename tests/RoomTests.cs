// The room scene's jobs (J2-J6, J23, J28), through the host's scene list and the game's handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RoomTests
{
	// ---- acting in the room as a player ----
	static HDRoomRoot Root { get { return HDRoomRoot.instance; } }
	static Player Player { get { return Root.player; } }

	// A fresh engine with the given saved state, then the "room" scene started.
	static HDRoomRoot Enter(int lastLevel = 5, int room = 1, Action prefs = null, int frames = 30)
	{
		TestEngine.Start();
		PlayerPrefs.SetInt("LastPlayedLevelNumber", lastLevel);
		PlayerPrefs.SetInt("PlayerRoom", room);
		prefs?.Invoke();
		SceneManager.LoadScene(HDRoomRoot.SCENE);
		EngineHost.RunFrames(frames);
		return Root;
	}

	static T One<T>() where T : UnityEngine.Object { return Resources.FindObjectsOfTypeAll<T>().First(); }
	static HDRoomStuffView Item(string name) { return UnityEngine.Object.FindObjectsOfType<HDRoomStuffView>().Single(v => v.name == name); }
	static string[] Items() { return UnityEngine.Object.FindObjectsOfType<HDRoomStuffView>().Select(v => v.name).ToArray(); }
	static bool Marker(HDRoomStuffView v) { return v.transform.Find("Selector").gameObject.activeSelf; }
	static int ShownVariant(HDRoomStuffView v)
	{
		for (int i = 0; i < 3; i++) if (v.transform.Find("Stuff-" + (i + 1)).gameObject.activeSelf) return i;
		return HDRoomRoot.NO_VARIANT;
	}
	static int Saved(string room, string item) { return PlayerPrefs.GetInt("room-" + room + "-item-" + item + "-variant", HDRoomRoot.NO_VARIANT); }
	static void Click(Button b) { b.onClick.Invoke(); }
	static void TapMarker(string item) { Click(Item(item).transform.Find("Selector").GetComponent<Button>()); }
	static void TapPrice() { ((IPointerClickHandler)One<HDStuffPriceLabel>()).OnPointerClick(null); }
	static PopupView Top { get { var s = Root.popup.popups; return s.Count > 0 ? s.Peek() : null; } }

	// Marker, price label, purchase; after the coins' flight the browser shows: pick a variant, OK.
	static void Buy(string item, int variant)
	{
		TapMarker(item);
		TapPrice();
		EngineHost.RunFrames(120);
		Assert.True(One<HDStuffBrowser>().GetActive());
		new[] { (Action)One<HDStuffBrowser>().OnFirstItemClick, One<HDStuffBrowser>().OnSecondItemClick, One<HDStuffBrowser>().OnThirdItemClick }[variant]();
		One<HDStuffBrowser>().OnOK();
		EngineHost.RunFrames(5);
	}

	[Fact]
	public void J2_EnterTheRoomScene()
	{
		Enter(room: 2, prefs: () => {
			PlayerPrefs.SetInt("last-complete-room", 1);
			PlayerPrefs.SetInt("room-2-item-Sofa-variant", 1);
			PlayerPrefs.SetInt("CoinAmount", 777);
		});

		Assert.True(HDFirebase.IsInitialized());
		Assert.Equal(new[] { "Sofa", "Bed", "Wardrobe", "Nightstand", "Mirror", "Rug", "Lamp" }, Items());
		Assert.True(Item("Sofa").GetPurchased());
		Assert.Equal(1, ShownVariant(Item("Sofa")));
		Assert.False(Item("Bed").GetPurchased());
		Assert.Equal(HDRoomRoot.NO_VARIANT, ShownVariant(Item("Bed")));
		Assert.True(Marker(Item("Bed")) && Marker(Item("Wardrobe")) && Marker(Item("Nightstand")) && !Marker(Item("Mirror")));
		Assert.Equal(2, Player.CurrentRoomNumber);
		Assert.Equal(777, Player.Coins);
		Assert.False(LoadingView.IsVisible());
	}

	[Fact]
	public void J3_BuyARoomItemAndStyleIt()
	{
		// coins in a main room
		Enter();
		Buy("Sofa", 2);
		Assert.Equal(800, Player.Coins);
		Assert.True(Item("Sofa").GetPurchased());
		Assert.Equal(2, ShownVariant(Item("Sofa")));
		Assert.Equal(2, Saved("1", "Sofa"));
		Assert.False(One<HDStuffBrowser>().GetActive());

		// too few coins: the level-play hint, nothing spent
		Player.Coins = 100;
		TapMarker("Flower Box");
		Assert.True(One<HDStuffPriceLabel>().GetActive());
		TapPrice();
		Assert.True(One<HDLevelPlayHint>().GetActive());
		Assert.Equal(100, Player.Coins);
		Assert.False(Item("Flower Box").GetPurchased());
		Assert.Equal(HDRoomRoot.NO_VARIANT, Saved("1", "Flower Box"));

		// restyling a bought item: a new variant, OK keeps it; closing without OK reverts
		Root.SetMode(Mode.STUFF_BROWSER, Item("Sofa"));
		One<HDStuffBrowser>().OnFirstItemClick();
		Root.SetMode(Mode.GENERAL);
		Assert.Equal(2, ShownVariant(Item("Sofa")));

		// beans in an active bonus room
		Enter(prefs: () => {
			PlayerPrefs.SetInt("room-state-br1", (int)RoomState.ACTIVE);
			PlayerPrefs.SetString("Bonus-Room-Entered", "br1");
			PlayerPrefs.SetInt("BeanAmount", 12);
		});
		Assert.True(Root.IsBonusRoom());
		Buy("Hammock", 1);
		Assert.Equal(2, Player.BeanAmount);
		Assert.Equal(1000, Player.Coins);
		Assert.Equal(1, Saved("br1", "Hammock"));
		TapMarker("Umbrella");
		TapPrice();
		Assert.True(One<HDLevelPlayHint>().GetActive());
		Assert.Equal(2, Player.BeanAmount);
	}

	[Fact]
	public void J4_CompleteARoomClaimItsRewardMoveOn()
	{
		Enter(room: 2, prefs: () => {
			PlayerPrefs.SetInt("last-complete-room", 1);
			foreach (string item in new[] { "Sofa", "Bed", "Wardrobe", "Nightstand", "Mirror" })
				PlayerPrefs.SetInt("room-2-item-" + item + "-variant", 0);
		});
		Assert.Null(Top);
		int gems = Player.Gems;

		// the last item completes the room: its state, the next room unlocked, the reward popup
		Buy("Rug", 1);
		Assert.Equal(RoomState.COMPLETE, HDRoomRoot.GetRoomState("2"));
		Assert.Equal(2, Player.GetLastCompleteRoom());
		var complete = Assert.IsType<HDRoomCompletePopupView>(Top);

		// claimed once, then the room list opens
		complete.OnOK();
		EngineHost.RunFrames(90);
		Assert.Equal(gems + 14, Player.Gems);
		Assert.True(Player.RoomRewardIsClaimed("2"));
		Root.ClaimRoomReward();
		Assert.Equal(gems + 14, Player.Gems);
		Assert.IsType<HDRoomListPopupView>(Top);

		// rooms 1 to 3 open (3 after its unlock), 4 on locked; entering room 3
		var rooms = UnityEngine.Object.FindObjectsOfType<HDRoomListItemView>();
		Assert.Equal(11, rooms.Length);
		Func<int, GameObject> enter = n => rooms[n - 1].transform.Find("enterButton").gameObject;
		Assert.True(enter(1).activeSelf && enter(2).activeSelf && !enter(4).activeSelf);
		Click(enter(4).GetComponent<Button>());
		EngineHost.RunFrames(90);
		Assert.True(enter(3).activeSelf);
		Assert.IsType<HDRoomListPopupView>(Top);
		Click(enter(3).GetComponent<Button>());
		EngineHost.RunFrames(60);
		Assert.Equal(3, Player.CurrentRoomNumber);
		Assert.Contains("Basket", Items());
		Assert.Null(Top);
	}
}
