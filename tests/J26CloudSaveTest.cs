// J26: cloud save. The settings' sync signs in and saves the game state and the rooms; on another
// install it offers the saved state and loads it back into Player and PlayerPrefs; pause and quit save.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class J26CloudSaveTest
{
    static HDFirebase.GameState Cloud()
    {
        HDFirebase.GameState found = null;
        HDFirebase.Instance.FindGameStateAsync(s => found = s);
        EngineHost.RunFrames(2);
        return found;
    }

    static HDFirebase.Room CloudRoom(string roomName)
    {
        HDFirebase.Room found = null;
        HDFirebase.Instance.LoadPlayerRoomAsync(roomName, (n, r) => found = r);
        EngineHost.RunFrames(2);
        return found;
    }

    static int Variant(string room, string stuff) { return PlayerPrefs.GetInt("room-" + room + "-item-" + stuff + "-variant", HDRoomRoot.NO_VARIANT); }

    [Fact]
    public void J26_CloudSave()
    {
        TestEngine.Start();
        SceneManager.LoadScene(HDRoomRoot.SCENE);
        EngineHost.RunFrames(60);
        HDRoomRoot root = HDRoomRoot.instance;
        Player player = root.player;
        RoomInventory room1 = HDRoomRoot.LoadRoomInventory(1);
        string stuff = room1.stuffList[0].name;

        player.SetLastPlayedLevelNumber(7);
        player.Coins = 1234;
        HDRoomRoot.SetPlayerStuffVariant("1", stuff, 2);

        // Settings -> Facebook connect -> sync: nothing in the cloud yet, so the local state goes up.
        root.OnSettingBtnClecked();
        EngineHost.RunFrames(40);
        Object.FindObjectOfType<HDSettingsView>().OnFBConnectionPress();
        EngineHost.RunFrames(10);
        Assert.True(HDFirebase.BackgroudSyncIsEnabled);
        HDFirebase.GameState saved = Cloud();
        Assert.Equal(7, saved.level);
        Assert.Equal(1234, saved.coinsAmount);
        Assert.Equal(2, CloudRoom("1").stuffList.Find(s => s.name == stuff).variantIndex);

        // Another install: fresh local progress; the sync offers the cloud state and Load brings it back.
        player.RemoveAllPlayerData();
        player.SetLastPlayedLevelNumber(1);
        Assert.Equal(HDRoomRoot.NO_VARIANT, Variant("1", stuff));
        Object.FindObjectOfType<HDSettingsView>().OnFBConnectionPress();
        EngineHost.RunFrames(40);
        HDSyncRequestPopupView request = Object.FindObjectOfType<HDSyncRequestPopupView>();
        Assert.NotNull(request);
        request.OnLoad();
        EngineHost.RunFrames(60);
        Assert.Equal(7, player.LastPlayedLevelNumber);
        Assert.Equal(1234, player.Coins);
        Assert.Equal(2, Variant("1", stuff));

        // The first pause saves, and so does quit.
        player.Coins = 99;
        EngineHost.Pause(true);
        EngineHost.RunFrames(5);
        Assert.Equal(99, Cloud().coinsAmount);
        EngineHost.Pause(false);
        EngineHost.RunFrames(5);
        player.Coins = 77;
        Application.Quit();
        EngineHost.RunFrames(5);
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal(77, Cloud().coinsAmount);
    }
}
