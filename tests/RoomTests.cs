// The room scene's jobs (J2-J6, J23, J28), through the host's scene list and the game's handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Firebase.RemoteConfig;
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
	static GameObject Part(Component c, string name) { return c.transform.Find(name).gameObject; }
	static string Text(string rootField) { return Part(Root, rootField).GetComponent<TextMeshProUGUI>().text; }
	static void TapMarker(string item) { Click(Item(item).transform.Find("Selector").GetComponent<Button>()); }
	static void TapPrice() { ((IPointerClickHandler)One<HDStuffPriceLabel>()).OnPointerClick(null); }
	static PopupView Top { get { return Root.popup.popups.FirstOrDefault(p => p != null); } }

	// A tap at a point of the room (world units), through Input as HDRoomRoot.FixedUpdate reads it.
	static void Tap(Vector3 at)
	{
		MatchBoard.PointAt(at);
		Input.SetMouseButton(0, true);
		EngineHost.RunFrames(2);
		Input.SetMouseButton(0, false);
		EngineHost.RunFrames(2);
	}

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
		Enter(lastLevel: 2, room: 2, prefs: () => {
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
		Assert.Equal(new[] { "777", "35", "5", "2" }, new[] { Text("coinsAmountText"), Text("gemsAmountText"), Text("livesAmountText"), Text("levelText") });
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

		// restyling: a tap on the bought item's art opens its browser; OK keeps a variant, closing without OK reverts
		Tap(Item("Sofa").transform.position);
		Assert.True(One<HDStuffBrowser>().GetActive());
		One<HDStuffBrowser>().OnFirstItemClick();
		One<HDStuffBrowser>().OnOK();
		Assert.Equal(0, Saved("1", "Sofa"));
		Tap(Item("Sofa").transform.position);
		One<HDStuffBrowser>().OnSecondItemClick();
		Tap(new Vector3(-2.5f, -4.5f));
		Assert.False(One<HDStuffBrowser>().GetActive());
		Assert.Equal(0, ShownVariant(Item("Sofa")));
		Assert.Equal(0, Saved("1", "Sofa"));

		// too few coins: the level-play hint, nothing spent
		Player.Coins = 100;
		TapMarker("Flower Box");
		Assert.True(One<HDStuffPriceLabel>().GetActive());
		TapPrice();
		Assert.True(One<HDLevelPlayHint>().GetActive());
		Assert.Equal(100, Player.Coins);
		Assert.False(Item("Flower Box").GetPurchased());
		Assert.Equal(HDRoomRoot.NO_VARIANT, Saved("1", "Flower Box"));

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

	[Fact]
	public void J5_LoadARoomsArtFromAssetBundles()
	{
		// rooms 4 to 11, br2 and br3 come from the bundles the S3 stand-in serves
		Enter(room: 4, prefs: () => PlayerPrefs.SetInt("last-complete-room", 3), frames: 60);
		Assert.Equal(new[] { "Mantle", "Armchair", "Bookcase", "Rug", "Piano", "Vase", "Chandelier" }, Items());
		Assert.Equal(4, Player.CurrentRoomNumber);
		Assert.Null(Top);

		// the scene loaded again (as after a level), then a bundle the server lacks: one download warning, the room stays as it was
		SceneManager.LoadScene(HDRoomRoot.SCENE);
		EngineHost.RunFrames(60);
		string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		System.IO.Directory.CreateDirectory(dir);
		foreach (string f in new[] { "Android", "Android.manifest" })
			System.IO.File.Copy(System.IO.Path.Combine(EngineHost.BundlesPath, f), System.IO.Path.Combine(dir, f));
		EngineHost.BundlesPath = dir;
		try
		{
			Root.LoadRoom(6);
			EngineHost.RunFrames(60);
		}
		finally { EngineHost.BundlesPath = null; }
		Assert.IsType<HDDownloadWarningPopup>(Top);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<HDDownloadWarningPopup>());
		Assert.Equal(4, Player.CurrentRoomNumber);
		Assert.Contains("Mantle", Items());
	}

	// The server's bonus-room schedule: the next room and when it opens.
	static void Schedule(DateTime activatedUtc)
	{
		FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object> {
			{ "next_bonus_room", "br1" },
			{ "next_bonus_room_activated", activatedUtc.ToString("yyyy-MM-ddTHH:mm:ss") },
			{ "bonus_room_expired_in_minutes", 48 * 60 },
		});
		HDBonusRoom.Instance.StartChecking();
		EngineHost.RunFrames(10);
	}

	[Fact]
	public void J6_BonusRoom()
	{
		Enter(lastLevel: 21, prefs: () => PlayerPrefs.SetInt("BeanAmount", 40));
		var bonus = HDBonusRoom.Instance;
		Func<string, bool> shown = part => Part(bonus, part).activeSelf;
		Assert.Equal(BonusRoomProgress.NONE, HDBonusRoom.Progress);

		// coming soon: within a day, its button and countdown, the popup once
		Schedule(DateTime.UtcNow.AddHours(10));
		Assert.Equal(BonusRoomProgress.COMING_SOON, HDBonusRoom.Progress);
		Assert.True(shown("ComingSoonButton") && shown("Countdown") && !shown("EnterButton"));
		Assert.IsType<HDBonusRoomComingSoonPopup>(Top);
		Assert.True(HDBonusRoom.GetComingSoonNotified());
		TimeSpan left = bonus.GetComingSoonSpan();
		bonus.StartChecking();   // a second check (a level gift claimed): still one countdown, 1 s a second
		EngineHost.RunFrames(600);
		Assert.InRange((left - bonus.GetComingSoonSpan()).TotalSeconds, 9, 12);

		// active since an hour: the room is open, coupons start from nothing
		Schedule(DateTime.UtcNow.AddHours(-1));
		Assert.Equal(BonusRoomProgress.IN_ACTIVE, HDBonusRoom.Progress);
		Assert.Equal(RoomState.ACTIVE, HDRoomRoot.GetRoomState("br1"));
		Assert.Equal(0, Player.BeanAmount);
		Assert.True(shown("EnterButton") && !shown("ExitButton") && !shown("ComingSoonButton"));

		// enter and leave
		Click(Part(bonus, "EnterButton").GetComponent<Button>());
		EngineHost.RunFrames(5);
		Assert.True(Root.IsBonusRoom());
		Assert.Equal("br1", HDBonusRoom.GetEntered());
		Assert.Contains("Hammock", Items());
		Assert.True(shown("ExitButton") && !shown("EnterButton"));
		Click(Part(bonus, "ExitButton").GetComponent<Button>());
		EngineHost.RunFrames(5);
		Assert.False(Root.IsBonusRoom());
		Assert.Equal("", HDBonusRoom.GetEntered());
		Assert.Contains("Sofa", Items());

		// expired, two days on: closed, its stuff forgotten
		HDRoomRoot.SetPlayerStuffVariant("br1", "Hammock", 0);
		HDBonusRoom.SetExpired("br1", DateTime.Now.AddMinutes(-1));
		Schedule(DateTime.UtcNow.AddHours(-49));
		Assert.Equal(BonusRoomProgress.NONE, HDBonusRoom.Progress);
		Assert.Equal(RoomState.EXPIRED, HDRoomRoot.GetRoomState("br1"));
		Assert.Equal(HDRoomRoot.NO_VARIANT, Saved("br1", "Hammock"));
		Assert.False(shown("EnterButton") || shown("ExitButton") || shown("Countdown"));

		// the cloud resume brings the room opened on another device, with a Hammock and beans: kept
		var cloud = new HDFirebase.Room { state = RoomState.ACTIVE };
		cloud.SetExpired(DateTime.Now.AddHours(47));
		cloud.stuffList.Add(new HDFirebase.Room.Stuff { name = "Hammock", isMounted = true });
		HDRoomRoot.SetPlayerStuff("br1", cloud);
		Player.BeanAmount = 15;
		Root.Restart();
		EngineHost.RunFrames(10);
		Assert.Equal(BonusRoomProgress.IN_ACTIVE, HDBonusRoom.Progress);
		Assert.Equal((0, 15), (Saved("br1", "Hammock"), Player.BeanAmount));
	}

	[Fact]
	public void J23_TimedRewards()
	{
		using (var log = new LogCapture())
		{
			Enter(lastLevel: 26, room: 3, prefs: () => {
				PlayerPrefs.SetInt("last-complete-room", 2);
				PlayerPrefs.SetInt("Life", 1);
				PlayerPrefs.SetInt("CoinAmount", 5000);
				PlayerPrefs.SetInt("GDPR-OptOut-Data-Collecting", 1);
			});

			// past level 14: an hour of infinite life, its popup; past 18: the special offer and its popup
			var popups = Root.popup.popups.Where(p => p != null).ToArray();
			Assert.Contains(popups, p => p is HDInfiniteLifePopup);
			Assert.Contains(popups, p => p is SpecialOfferOneView);
			Assert.InRange(TimerUtils.GetTimerExpiredTimeLeft("infinite-life-expired"), 3500, 3600);
			Assert.Equal(5, Player.Lives);
			Assert.True(Part(Root, "InfiniteLife").activeSelf && !Part(Root, "Lives").activeSelf);
			Assert.True(One<HDSpetialOffer>().gameObject.activeSelf);
			Assert.InRange(TimerUtils.GetTimerExpiredTimeLeft("sp-one-expired"), 4319 * 60, 4320 * 60);
			Assert.Equal("60:00", Text("InfiniteLifeTimer"));   // each countdown in its own label
			Assert.StartsWith("71h 59m", Part(One<HDSpetialOffer>(), "InfiniteLifeTimer").GetComponent<TextMeshProUGUI>().text);
			foreach (var p in popups) p.OnCancel();
			EngineHost.RunFrames(60);
			Assert.Null(Top);

			// the level gift (level 25 passed): opened, then claimed once, then the box goes
			var box = One<HDLevelGiftBox>().gameObject;
			Assert.True(box.activeSelf);
			int gems = Player.Gems;
			Root.OnLevelGiftBox();
			var gift = Assert.IsType<HDLevelGiftPopup>(Top);
			Assert.True(Part(gift, "QualifiedGift/BoxOpenButton").activeInHierarchy && !Part(gift, "RewardClaimButton").activeSelf);
			gift.OnOpen();
			EngineHost.RunFrames(200);
			Assert.True(Part(gift, "RewardClaimButton").activeSelf);
			gift.OnClaimReward();
			EngineHost.RunFrames(60);
			Assert.Equal(gems + 25, Player.Gems);
			Assert.False(box.activeSelf);
			Root.ClaimLevelReward(new LevelGift { targetLevel = 25, reward = new Reward { gemAmount = 25 } });
			Assert.Equal(gems + 25, Player.Gems);

			// rate us after the first styled item past room 2, once
			Buy("Basket", 0);
			Assert.IsType<RateUsView>(Top).OnCancel();
			EngineHost.RunFrames(60);
			Buy("Stove", 0);
			Assert.Null(Top);

			// the update prompt: marked on the first start past level 14, asked for when the store has a newer build
			Assert.Equal(1, Player.GetBuildVersionUp());
			FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object> { { "gplay_version_build", 2 } });
			Root.Restart();
			EngineHost.RunFrames(10);
			Assert.IsType<UpdatePopupView>(Top).OnUpdate();
			Assert.Contains("OpenURL: market://details", log.Text);
			EngineHost.RunFrames(60);
			Assert.Null(Top);   // no second infinite-life or offer popup while their timers run
		}

		// level 20, the offer ran out 50 h ago (infinite life too, whose label the offer's blank tag shares):
		// renewed, its tag counts down from the new expiry; the gift (at 25) stays shut
		Enter(lastLevel: 20, prefs: () => {
			TimerUtils.SetTimerExpired(DateTime.Now.AddHours(-50), "sp-one-expired");
			TimerUtils.SetTimerExpired(DateTime.Now.AddHours(-2), "infinite-life-expired");
		});
		var tag = typeof(HDSpetialOffer).GetField("InfiniteLifeTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(One<HDSpetialOffer>());
		Assert.Matches("^7[12]h", ((TextMeshProUGUI)tag).text);
		Root.OnLevelGiftBox();
		var locked = Assert.IsType<HDLevelGiftPopup>(Top);
		Assert.False(Part(locked, "QualifiedGift/BoxOpenButton").activeInHierarchy || Part(locked, "RewardClaimButton").activeInHierarchy);
	}

	[Fact]
	public void J28_TutorialsInTheRoom()
	{
		// first start: the sofa, step by step, each step kept
		Enter(lastLevel: 1);
		var tutorial = One<HDRoomStuffTutorial>();
		Func<int> saved = () => PlayerPrefs.GetInt("Room-Tutorial-Step");
		Assert.True(tutorial.GetActive());
		Assert.Equal((int)HDRoomStuffTutorial.Step.SHOW_PRICE, tutorial.GetStep());
		Assert.True(Marker(Item("Sofa")) && !Marker(Item("Flower Box")));
		Assert.False(Part(Root, "levelPlayButton").activeSelf);
		TapMarker("Sofa");
		Assert.Equal((int)HDRoomStuffTutorial.Step.BUY_STUFF, saved());
		TapPrice();
		EngineHost.RunFrames(120);
		Assert.Equal((int)HDRoomStuffTutorial.Step.SELECT_STUFF_VARIANT, saved());
		One<HDStuffBrowser>().OnSecondItemClick();
		Assert.Equal((int)HDRoomStuffTutorial.Step.ACCEPT_STUFF_VARIANT, saved());
		One<HDStuffBrowser>().OnOK();
		Assert.Equal((int)HDRoomStuffTutorial.Step.PLAY_LEVEL, saved());
		Assert.True(Part(Root, "levelPlayButton").activeSelf);
		Root.OnLevelPlayClick();
		Assert.Equal((int)HDRoomStuffTutorial.Step.COMPLETE, saved());
		Assert.False(tutorial.GetActive());

		// back from level 1 with the sofa: the hint to the second item, gone once its marker is tapped
		Enter(lastLevel: 2, prefs: () => {
			PlayerPrefs.SetInt("Room-Tutorial-Step", (int)HDRoomStuffTutorial.Step.COMPLETE);
			PlayerPrefs.SetInt("room-1-item-Sofa-variant", 1);
		});
		Assert.False(One<HDRoomStuffTutorial>().GetActive());
		Assert.True(One<HDStuffSelectionSecond>().GetActive());
		TapMarker("Flower Box");
		Assert.False(One<HDStuffSelectionSecond>().GetActive());

		// the ninth item: room progress; the bonus item bought: its turn
		Enter(lastLevel: 10, prefs: () => {
			PlayerPrefs.SetInt("CoinAmount", 5000);
			foreach (string item in new[] { "Sofa", "Flower Box", "Rug", "Lamp", "Table", "Curtains", "Painting", "Shelf" })
				PlayerPrefs.SetInt("room-1-item-" + item + "-variant", 0);
		});
		var bonus = One<HDRoomBonusStuffTutorial>();
		Assert.False(bonus.GetActive());
		Buy("Plant", 0);
		Assert.True(bonus.GetActive() && bonus.HasStep(HDRoomBonusStuffTutorial.Step.ROOM_PROGRESS));
		bonus.OnOK();
		Assert.False(bonus.GetActive());
		Assert.Equal((int)HDRoomBonusStuffTutorial.Step.BONUS_STUFF, PlayerPrefs.GetInt("Room-Bonus-Stuff-Tutorial-Step"));
		Buy("Fireplace", 2);
		Assert.True(bonus.GetActive() && bonus.HasStep(HDRoomBonusStuffTutorial.Step.BONUS_STUFF));
		bonus.OnOK();
		Assert.Equal((int)HDRoomBonusStuffTutorial.Step.COMPLETE, PlayerPrefs.GetInt("Room-Bonus-Stuff-Tutorial-Step"));
	}
}
