// J27: server sync, analytics and refunds. The requests are built and sent; the servers are absent
// (their hosts never resolve), so each failure path runs, the local data stays and the game goes on.
using System;
using System.Collections.Generic;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class J27ServerSyncTest
{
    [Fact]
    public void J27_ServerSyncAnalyticsRefunds()
    {
        TestEngine.Start();
        GDPRUtils.SetOPTOUTDataCollecting(true);   // the player agreed to data collection
        using (var log = new LogCapture())
        {
            SceneManager.LoadScene(HDRoomRoot.SCENE);
            EngineHost.RunFrames(60);
            HDRoomRoot root = HDRoomRoot.instance;
            Player player = root.player;
            DatabaseManager database = root.databaseManager;
            var refunds = ((MVCSContext)root.context).injectionBinder.GetInstance<RefoundManager>();

            // Start: the stats login went out with the player's id and A/B group, both kept.
            Assert.True(Guid.TryParse(PlayerPrefs.GetString("myUID"), out _));
            Assert.Contains(PlayerPrefs.GetString("ABTestGroup"), new[] { "R", "T" });

            // Signed in, the player's data, scores, server commands and refunds are asked for: all fail.
            FBLogin.PromptForLogin(() => database.facebookManager.GetSelfID());
            int gems = player.Gems;
            var results = new List<string>();
            root.StartCoroutine(database.LoadSelfData(() => results.Add("data"), () => results.Add("data failed")));
            root.StartCoroutine(database.LoadSelfLevelScore(() => results.Add("scores"), () => results.Add("scores failed")));
            root.StartCoroutine(database.LoadServerCommands(() => results.Add("commands"), () => results.Add("commands failed")));
            root.StartCoroutine(refunds.checkRefunds(() => results.Add("refunds"), () => results.Add("refunds failed")));
            EngineHost.RunFrames(5);
            Assert.Equal(new[] { "data failed", "scores failed", "commands failed", "refunds failed" }, results);
            Assert.Equal(6, log.Text.Split("Cannot resolve destination host").Length - 1);   // and GetSelfID's two
            Assert.Equal(gems, player.Gems);

            // The ad SDK's reward message: gems added and the player's data sent (no answer awaited).
            GameObject.Find("VEDIOREWARD").SendMessage("GiveReward", "cpmplete");
            Assert.Equal(gems + 55, player.Gems);
            Assert.True(DateTime.UtcNow - DateTime.Parse(PlayerPrefs.GetString("DataLastSavedTime")) < TimeSpan.FromMinutes(5));

            // Analytics: a conversion step counts as sent whatever the answer, and only once.
            root.statsManager.logConversion(StatsManager.StatsConversions.PRESS_START);
            Assert.Equal((int)StatsManager.StatsConversions.PRESS_START, PlayerPrefs.GetInt("StatsConversionStep"));
            EngineHost.RunFrames(5);
            Assert.False(EngineHost.QuitRequested);
        }

        // The level log: the grid layout is formatted; with no log file open, turns are dropped.
        MatchBoard board = MatchBoard.Play(1);
        LevelLogService levelLog = board.Get<LevelLogService>();
        string layout = levelLog.formatGridLayout();
        Assert.Equal(board.Grid.RowCount, layout.Split("NEW_LINE").Length);
        using (var log = new LogCapture())
        {
            levelLog.logElementSwap(board[0, 0], board[0, 1]);
            Assert.DoesNotContain("<>", log.Text);
        }
    }
}
