// Pop-up jobs: lives, gems, boosters, settings and language, back key; each from the room scene of
// the host's list, through the pop-ups the game opens and the handlers their buttons call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test calls TestEngine.Start before writing PlayerPrefs, so the room scene loaded afterwards
/// reads that saved state. The helpers below reach the room's objects through HDRoomRoot.instance,
/// so they only work once a room is loaded.
/// </summary>
public class PopupJobsTests
{
    static HDRoomRoot LoadRoom()
    {
        // Loading alone does not set the instance; the 120 frames let the scene start before the
        // assert checks it.
        SceneManager.LoadScene(HDRoomRoot.SCENE);
        EngineHost.RunFrames(120);
        Assert.NotNull(HDRoomRoot.instance);
        return HDRoomRoot.instance;
    }

    /// <summary>
    /// Resolves from the room context's injection binder, so Get returns the same Player and pop-up
    /// stack the game's own handlers use.
    /// </summary>
    static T Get<T>() { return ((RoomContext)HDRoomRoot.instance.context).injectionBinder.GetInstance<T>(); }

    // The open pop-up on top (after a few frames, so that it has started).
    static PopupView Top()
    {
        // Five frames let a pop-up that was just requested be pushed and started; an empty stack
        // gives null instead of letting Peek throw.
        EngineHost.RunFrames(5);
        var popups = Get<Stack<PopupView>>();
        return popups.Count > 0 ? popups.Peek() : null;
    }

    /// <summary>
    /// The bool from HasBoosterAsset is ignored; only the out count is returned, so a missing
    /// booster reads as 0.
    /// </summary>
    static int Boosters(Player player, BoosterType type) { player.HasBoosterAsset(type, out int n); return n; }

    [Fact]
    public void J20_Lives()
    {
        TestEngine.Start();
        PlayerPrefs.SetInt("Life", 3);
        // The last gain was 31 minutes ago, so one 30-minute refill is due (3 to 4 lives) and the
        // next has 30 - 1 = 29 minutes left, which is why the timer starts with "29:".
        PlayerPrefs.SetString("LifeLastIncreasedTime", DateTime.Now.AddMinutes(-31).ToBinary().ToString());
        // 12 gems pay for one 10-gem life and leave 2, too few for the second attempt below.
        PlayerPrefs.SetInt("Gem", 12);
        HDRoomRoot room = LoadRoom();
        Player player = Get<Player>();
        var timer = (TextMeshProUGUI)typeof(LifeMeterView).GetField("txtTime", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(GameObject.FindObjectOfType<LifeMeterView>());
        Assert.Equal(4, player.Lives);                        // one life back after 30 minutes
        Assert.StartsWith("29:", timer.text);                 // the next one counted down

        room.OnLivesAddClick();
        // Assert.IsType returns the pop-up typed, so its handler can be called directly.
        Assert.IsType<LifeShopView>(Top()).OnItemSelected();  // one life for 10 gems
        Assert.Equal(5, player.Lives);
        Assert.Equal(2, player.Gems);
        Assert.IsType<PurchaseCongratsView>(Top()).OnCancel();
        // The purchase saves data: the stored save time must be within five minutes of now.
        Assert.True(DateTime.UtcNow - DateTime.Parse(PlayerPrefs.GetString("DataLastSavedTime")) < TimeSpan.FromMinutes(5));
        EngineHost.RunFrames(70);
        // At 5 lives there is nothing to count down, so the label is empty.
        Assert.Equal("", timer.text);

        player.DecreaseLife();                                // a level lost
        EngineHost.RunFrames(2);
        Assert.Equal(4, player.Lives);
        // Losing a life from full starts a new 30-minute countdown; a second may tick during the
        // two frames, so 29:59 is also accepted.
        Assert.Matches("^(30:00|29:59)$", timer.text);

        room.OnLivesAddClick();
        Assert.IsType<LifeShopView>(Top()).OnItemSelected();  // 2 gems are not enough
        // With 2 gems the life shop sends the player to the gem shop, and neither lives nor gems
        // change.
        Assert.IsType<GemShopView>(Top());
        Assert.Equal(4, player.Lives);
        Assert.Equal(2, player.Gems);
    }

    [Fact]
    public void J21_BuyGems()
    {
        TestEngine.Start();
        PlayerPrefs.SetInt("Life", 4);
        // A gain stamped now means no life is refilled while the test runs.
        PlayerPrefs.SetString("LifeLastIncreasedTime", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetInt("Gem", 0);
        HDRoomRoot room = LoadRoom();
        Player player = Get<Player>();
        // Counts are taken first because the pack adds one of each; the asserts compare against
        // these, not against fixed totals.
        int hammers = Boosters(player, BoosterType.HUMMER), brushes = Boosters(player, BoosterType.BRUSH);
        room.OnLivesAddClick();
        Assert.IsType<LifeShopView>(Top()).OnItemSelected();
        GemShopView shop = Assert.IsType<GemShopView>(Top());
        // Single throws unless exactly one item in the shop has the product id.
        GemItemView Item(string id) => shop.GetComponentsInChildren<GemItemView>().Single(i => i.productID == id);

        // No approval is set, so the purchase fails: the failure pop-up closes, gems stay at 0 and
        // the shop is on top again.
        Item(Purchaser.kProductIDCoins55).OnItemSelected();   // the store answers unpaid
        Assert.IsType<PurchaseFailedView>(Top()).OnCancel();
        EngineHost.RunFrames(60);
        Assert.Equal(0, player.Gems);
        Assert.Same(shop, Top());

        // Approval is set just before the pack, so only this purchase is paid.
        TestStore.ApproveNextPurchase();
        Item(Purchaser.kProductIDPack01).OnItemSelected();    // paid: gems and the pack's boosters
        Assert.Equal(150, player.Gems);
        Assert.Equal(hammers + 1, Boosters(player, BoosterType.HUMMER));
        Assert.Equal(brushes + 1, Boosters(player, BoosterType.BRUSH));
        Assert.IsType<PurchaseCongratsView>(Top());
        // After a paid purchase the gem shop is removed from the stack, unlike after the failed
        // one.
        Assert.DoesNotContain(shop, Get<Stack<PopupView>>());
    }

    [Fact]
    public void J22_BuyBoosters()
    {
        TestEngine.Start();
        // 3 stripe bombs cost 60 gems and leave 40, which is less than the 70 the extra moves cost
        // later.
        PlayerPrefs.SetInt("Gem", 100);
        HDRoomRoot room = LoadRoom();
        Player player = Get<Player>();
        room.OnLevelPlayClick();
        LevelDetailView detail = Assert.IsType<LevelDetailView>(Top());
        var stripes = detail.GetComponentsInChildren<PreLevelBoosterStripeBombButtonView>()[0];
        int owned = Boosters(player, BoosterType.PRE_LEVEL_STRIPE_BOMBS);

        // With none owned, the button opens the shop instead of toggling the booster.
        stripes.OnClick();                                    // none owned: the shop
        Assert.IsType<PreBoosterShopView>(Top()).GetComponentsInChildren<BoosterItemView>()[0].OnItemSelected();
        Assert.Equal(40, player.Gems);                        // 3 for 60 gems
        Assert.Equal(owned + 3, Boosters(player, BoosterType.PRE_LEVEL_STRIPE_BOMBS));
        Assert.IsType<PurchaseCongratsView>(Top());
        // A bought booster is switched on and added to the pre-level list without a second click.
        Assert.True(stripes.GetComponent<UnityEngine.UI.Toggle>().isOn);   // switched on for the level
        Assert.Contains(BoosterType.PRE_LEVEL_STRIPE_BOMBS, player.GetPreLevelBoosterList());

        detail.GetComponentsInChildren<PreLevelExtraMovesButtonView>()[0].OnClick();
        Assert.IsType<PreBoosterShopView>(Top()).GetComponentsInChildren<BoosterItemView>()[0].OnItemSelected();
        Assert.IsType<GemShopView>(Top());                    // 70 gems: not enough
        Assert.Equal(40, player.Gems);
    }

    [Fact]
    public void J24_SettingsAndLanguage()
    {
        string dir = TestEngine.Start();
        PlayerPrefs.SetInt("AudioBGM", 0);                    // saved off: the splash's toggles show them off (on)
        PlayerPrefs.SetInt("AudioSFX", 0);
        SceneManager.LoadScene("splash");
        EngineHost.RunFrames(5);
        SplashView splash = GameObject.FindObjectOfType<SplashView>();
        Assert.True(splash.toggleBGM.isOn && splash.toggleSFX.isOn);
        HDRoomRoot room = LoadRoom();
        room.OnSettingBtnClecked();
        HDSettingsView settings = Assert.IsType<HDSettingsView>(Top());
        // The true argument includes inactive toggles, so a toggle is found even when its panel is
        // hidden.
        UnityEngine.UI.Toggle Toggle(string name) => settings.GetComponentsInChildren<UnityEngine.UI.Toggle>(true).Single(t => t.name == name);
        Assert.False(settings.transform.Find("DataCollectionBtn").gameObject.activeSelf);
        // Each handler reads its toggle's state, so isOn is set before the handler is called.
        Toggle("toggleBGM").isOn = true;                      // music off (a toggle that is on mutes)
        settings.OnBGMButtonToggled();
        Toggle("toggleSFX").isOn = false;                     // sound stays on
        settings.OnSFXButtonToggled();
        Assert.Equal(0, PlayerPrefs.GetInt("AudioBGM", 1));
        // GetInt defaults to 1, so SFX reads as on even if its key was never written.
        Assert.Equal(1, PlayerPrefs.GetInt("AudioSFX", 1));

        TestEngine.Start();                                   // a restart on the same saved prefs
        // The restart points the persistent path back at the first run's folder so the saved data
        // is found again.
        EngineHost.PersistentDataPath = dir;
        room = LoadRoom();
        EngineHost.RunFrames(60);
        AudioSource music = GameObject.FindObjectOfType<AudioBGM>().GetComponent<AudioSource>();
        Assert.True(music.mute);                              // the room's music, faded in, is muted
        // Mute and volume are separate: the music fades in to 0.8 (to two decimals) while staying
        // muted.
        Assert.Equal(0.8f, music.volume, 2);
        Assert.False(AudioSFX.Find(SFX.Type.BUTTON_CLICKED).GetComponent<AudioSource>().mute);
        room.OnSettingBtnClecked();
        settings = Assert.IsType<HDSettingsView>(Top());
        // The reopened settings show the saved state: music toggle on (muted), sound toggle off.
        Assert.True(Toggle("toggleBGM").isOn);
        Assert.False(Toggle("toggleSFX").isOn);

        settings.OnLanguagePress();
        SelectLangView lang = Assert.IsType<SelectLangView>(Top());
        Assert.True(lang.GetSelectedTougle.name == "en");
        lang.GetComponentsInChildren<UnityEngine.UI.Toggle>().Single(t => t.name == "cn").isOn = true;
        lang.OnLangSelect();
        Assert.Equal("cn", HDLocalization.GetCurrentLocale());
        // The choice is kept in PlayerPrefs as well as in the current locale.
        Assert.Equal("cn", PlayerPrefs.GetString("SelectedLocale"));
        Assert.Equal("重玩", HDLocalization.GetString("REPLAY"));
        // Strings switch in the room-item domain as well as the default one.
        Assert.Equal("沙发", HDLocalization.GetString("Sofa", HDLocalization.Domain.ROOM_ITEMS));

        // Closes the open pop-ups, so the detail pop-up opened next is built in the new language.
        Get<PopupDismissCommand>().Execute(true);
        room.OnLevelPlayClick();                              // a pop-up opened now speaks Chinese
        LevelDetailView detail = Assert.IsType<LevelDetailView>(Top());
        Assert.Contains(detail.GetComponentsInChildren<TextMeshProUGUI>(true), t => t.text == "第1关");
    }

    [Fact]
    public void J29_BackKey()
    {
        TestEngine.Start();
        HDRoomRoot room = LoadRoom();
        room.OnSettingBtnClecked();
        Assert.IsType<HDSettingsView>(Top());
        // With a pop-up open, Escape only closes it and does not request a quit.
        Input.PressKey(KeyCode.Escape);                       // closes the pop-up only
        Assert.Null(Top());
        Assert.False(EngineHost.QuitRequested);
        EngineHost.RunFrames(120);
        // The 120 frames let the closing finish, after which the settings view no longer exists.
        Assert.Null(GameObject.FindObjectOfType<HDSettingsView>());

        Input.PressKey(KeyCode.Escape);                       // nothing open: quits
        EngineHost.RunFrames(2);
        Assert.True(EngineHost.QuitRequested);

        var match = MatchBoard.Play(3);                       // in a level: the top pop-up closes, nothing quits
        // The rollback button opens the quit-level confirmation on the level's own pop-up stack.
        GameObject.FindObjectOfType<HDLevelView>().OnLevelRollbackButtonClicked();
        var popups = match.Get<Stack<PopupView>>();
        EngineHost.RunFrames(5);
        Assert.IsType<QuitLevelView>(popups.Peek());
        Input.PressKey(KeyCode.Escape);
        EngineHost.RunFrames(5);
        Assert.Empty(popups);
        // With that stack empty in a level, a second Escape still leaves QuitRequested false.
        Input.PressKey(KeyCode.Escape);
        EngineHost.RunFrames(5);
        Assert.False(EngineHost.QuitRequested);
    }
}
