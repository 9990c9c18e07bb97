/*
 * Keeps the player's progress in step with a remote stats server over HTTPS, keying every record
 * by an MD5 hash of the signed-in Facebook id held in FacebookManager.fbid. Writes are form POSTs
 * routed through SendData, which drops them when nobody is logged in. Reads are coroutines that
 * GET semicolon-separated text and either apply it to the injected Player or pass it to
 * FacebookManager. Loading self data or self scores can trigger saves back to the server when the
 * local copy is newer or the server has no record. The IEnumerator methods do nothing until a
 * caller runs them as coroutines.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;

public class DatabaseManager {
  #region DI


  [Inject]
  public Player player { get; set; }
  [Inject]
  public PlayerGems playerGems { get; set; }
  [Inject]
  public FacebookManager facebookManager { get; set; }
  [Inject]
  public StatsManager statsManager { get; set; }


  #endregion
  private const string SERVER_NAME = "stats.example:13889";

  /// <summary>
  /// Sends one level's result. It is silently dropped when not logged in.
  /// </summary>
  public void SaveLevelScore(int level, int score, int stars) {

    WWWForm form = new WWWForm();

    form.AddField("LEVEL", level);
    form.AddField("SCORE", score);
    form.AddField("STARS", stars);
    SendData(form, "SaveLevelScore");
  }


  /// <summary>
  /// Adds the hashed Facebook id as FBID and posts to the route named by handle. The request is
  /// started but never yielded on, so its outcome is not reported. Every save path goes through
  /// here, so signing out stops all writes.
  /// </summary>
  private void SendData(WWWForm form, string handle) {
    string fbid_md5 = Utils.Md5Sum("UNITY_EDITOR");

    if(!facebookManager.IsLoggedIn()) {
      return;
    }
    fbid_md5 = Utils.Md5Sum(FacebookManager.fbid);

    form.AddField("FBID", fbid_md5);
    UnityWebRequest.Post("https://" + DatabaseManager.SERVER_NAME + "/"+ handle + "/", form).Send();
  }

  public void SaveSelfData() {
    WWWForm form = new WWWForm();

    form.AddField("UID", statsManager.getUserId());
    form.AddField("GEMS",player.Gems);
    form.AddField("COINS",player.Coins);
    // HasBoosterAsset writes each count into boosterNum through its out parameter, and the same
    // variable is reused for every booster type.
    int boosterNum = 0;
    player.HasBoosterAsset(BoosterType.PRE_LEVEL_EXTRA_MOVES, out boosterNum);
    form.AddField("PRE_EXTRA_MOVE",boosterNum);
    player.HasBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, out boosterNum);
    form.AddField("PRE_STRIPE_BOMB",boosterNum);
    player.HasBoosterAsset(BoosterType.PRE_LEVEL_SUPER_COLORS, out boosterNum);
    form.AddField("PRE_SUPER_COLOR",boosterNum);
    player.HasBoosterAsset(BoosterType.HUMMER, out boosterNum);
    form.AddField("BOOSTER_HUMMER",boosterNum);
    player.HasBoosterAsset(BoosterType.BRUSH, out boosterNum);
    form.AddField("BOOSTER_BRUSH",boosterNum);
    player.HasBoosterAsset(BoosterType.BOWL, out boosterNum);
    form.AddField("BOOSTER_SUPER_COLOR",boosterNum);
    // The highest level is sent as the number of entries in the local score list.
    form.AddField("HIGHEST_LEVEL",player.GetScoreList().Count);
    form.AddField("UNLOCKED_BIRDS",0);
    // The same UTC timestamp is kept locally under DataLastSavedTime and sent as SAVED_TIME.
    // UpdateSelfLocalData compares the two copies to decide which side wins.
    string time = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
    PlayerPrefs.SetString("DataLastSavedTime",time);
    form.AddField("SAVED_TIME",time);


    SendData(form, "SaveSelfData");
  }

  /// <summary>
  /// failedCallback runs when signed out or on a network or HTTP error. callback runs after any
  /// successful response, even one that UpdateSelfLocalData ignores.
  /// </summary>
  public IEnumerator LoadSelfData(TweenCallback callback = null, TweenCallback failedCallback = null) {
    if(!facebookManager.IsLoggedIn()) {
      if(failedCallback != null) {
        failedCallback();
      }
      yield break;
    }

    string fbid_md5 = Utils.Md5Sum("UNITY_EDITOR");

    fbid_md5 = Utils.Md5Sum(FacebookManager.fbid);

    string url = "https://" + DatabaseManager.SERVER_NAME + "/LoadSelfData/?FBID=" + fbid_md5;

    using (UnityWebRequest www = UnityWebRequest.Get(url)) {
      yield return www.Send();

      if(www.isNetworkError || www.isHttpError) {
        Debug.Log(www.error);

        if(failedCallback != null) {
          failedCallback();
        }
      }
      else {
        UpdateSelfLocalData(www.downloadHandler.text);

        if(callback != null) {
          callback();
        }
      }
    }
  }

  /// <summary>
  /// Reads fields by position: 0 is the user id, 1 gems, 2 coins, 3 to 7 and 9 booster counts, and
  /// 12 the server save time. Any empty field (";;") makes the whole response be ignored, so a
  /// partly filled row never overwrites local state.
  /// </summary>
  void UpdateSelfLocalData(string rawText) {
    string[] values = rawText.Split(';');

    if (rawText.Contains(";;")) {
      return;
    }

    System.DateTime localTime;
    System.DateTime serverTime;

    // A fixed default is used when nothing has been saved locally, so any later server time wins.
    localTime = System.DateTime.Parse(PlayerPrefs.GetString("DataLastSavedTime","2018-01-01 00:00:00"));
    serverTime = System.DateTime.Parse(values[12]);


      // Whichever side was saved later wins. If the local save was at 10:00 and the server's at
      // 11:00 the same day, the server values are applied. If the local save was at 12:00,
      // SaveSelfData pushes the local copy instead. Equal times change nothing.
      if (localTime < serverTime) {
        // Only a 36-character value, the length of a hyphenated GUID string, replaces the local
        // user id.
        if (values[0].Length == 36)
        {
          statsManager.setUserId(values[0]);
        }
        player.Gems = int.Parse(values[1]);
        player.Coins = int.Parse(values[2]);
        player.SetBoosterAsset(BoosterType.PRE_LEVEL_EXTRA_MOVES, int.Parse(values[3]));
        player.SetBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS, int.Parse(values[4]));
        player.SetBoosterAsset(BoosterType.PRE_LEVEL_SUPER_COLORS, int.Parse(values[5]));
        player.SetBoosterAsset(BoosterType.HUMMER, int.Parse(values[6]));
        player.SetBoosterAsset(BoosterType.BRUSH, int.Parse(values[7]));
        player.SetBoosterAsset(BoosterType.BOWL, int.Parse(values[9]));
      }
      else if(localTime > serverTime) {
        SaveSelfData();
      }
  }

  /// <summary>
  /// Loads another player's scores from a raw Facebook id. The response goes to
  /// AddFacebookFriendScore, which updates only friends already in its list. Errors are logged, and
  /// callback is not called then.
  /// </summary>
  public IEnumerator LoadLevelScore(string fbid = "UNITY_EDITOR", System.Action<FacebookFriend> callback = null) {

    if(!facebookManager.IsLoggedIn()) {
      yield break;
    }

    string fbid_md5 = Utils.Md5Sum(fbid);

    string url = "https://" + DatabaseManager.SERVER_NAME + "/LoadLevelScore/?FBID=" + fbid_md5;

    using (UnityWebRequest www = UnityWebRequest.Get(url)) {
      yield return www.Send();

      if(www.isNetworkError || www.isHttpError) {
        Debug.Log(www.error);
      }
      else {
        facebookManager.AddFacebookFriendScore(fbid_md5, www.downloadHandler.text, callback);
      }
    }
  }

  public IEnumerator LoadSelfLevelScore(TweenCallback callback = null, TweenCallback failedCallback = null) {
    if(!facebookManager.IsLoggedIn()) {
      if(failedCallback != null) {
        failedCallback();
      }
      yield break;
    }

    string fbid_md5 = Utils.Md5Sum("UNITY_EDITOR");

    fbid_md5 = Utils.Md5Sum(FacebookManager.fbid);

    string url = "https://" + DatabaseManager.SERVER_NAME + "/LoadLevelScore/?FBID=" + fbid_md5;

    using (UnityWebRequest www = UnityWebRequest.Get(url)) {
      yield return www.Send();

      bool canSaveFirstLevel = false;

      if(www.isNetworkError || www.isHttpError) {
        Debug.Log(www.error);

        if(failedCallback != null) {
          failedCallback();
        }
      }
      else {
        // The body is flat triples of level;score;stars. For example, "1;5000;3;2;4200;2;" sets
        // levels 1 and 2. The trailing empty element ends the loop, and so does the first empty
        // field.
        string[] values = www.downloadHandler.text.Split(';');

        for(int i = 0; i + 2 < values.Length; i += 3) {
          if(values[i] == "" || values[i + 1] == "" || values[i + 2] == "") {
            break;
          }

          int level = int.Parse(values[i]);
          int score = int.Parse(values[i + 1]);
          int stars = int.Parse(values[i + 2]);

          if(level == 1) {
            canSaveFirstLevel = true;
          }

           player.SetScore(level, score);
           player.SetStars(level, stars);
        }

        // No level-1 entry, which includes an empty response, is taken to mean the server holds no
        // progress. The full profile and every local level are then uploaded; a local list of 3
        // entries sends levels 1, 2 and 3.
        if(!canSaveFirstLevel) {
          SaveSelfData();
          for(int i = 0; i < player.GetScoreList().Count; i ++) {
            SaveLevelScore(i + 1, player.GetScore(i + 1), player.GetStars(i + 1));
          }
        }

        if(callback != null) {
          callback();
        }
      }
    }
  }

  /// <summary>
  /// Keyed by the stats user id rather than the Facebook hash, and with no login check. The body is
  /// triples of id;command;argument. Only "addfunds" is acted on: the argument is added to gems,
  /// the command is deleted on the server and the profile is saved. Other commands are left on the
  /// server.
  /// </summary>
  public IEnumerator LoadServerCommands(TweenCallback callback = null, TweenCallback failedCallback = null) {
    string url = "https://" + DatabaseManager.SERVER_NAME + "/LoadServerCommands/?UID=" + statsManager.getUserId();

    using (UnityWebRequest www = UnityWebRequest.Get(url)) {
      yield return www.Send();

      if(www.isNetworkError || www.isHttpError) {
        Debug.Log(www.error);

        if(failedCallback != null) {
          failedCallback();
        }
      }
      else {
        string[] values = www.downloadHandler.text.Split(';');

        for(int i = 0; i + 2 < values.Length; i += 3) {
          if(values[i] == "" || values[i + 1] == "" || values[i + 2] == "") {
            break;
          }
          string id = values[i];
          string command = values[i + 1];
          if(command == "addfunds") {
              player.Gems += int.Parse(values[i + 2]);
              DeleteServerCommand(id);
              SaveSelfData();
          }
        }

        if(callback != null) {
          callback();
        }
      }
    }
  }

  /// <summary>
  /// Posts the command id to the delete route without waiting for the result.
  /// </summary>
  public void DeleteServerCommand(string commandId) {
    WWWForm form = new WWWForm();

    form.AddField("ID", commandId);
    UnityWebRequest.Post("https://" + DatabaseManager.SERVER_NAME + "/DeleteServerCommand/", form).Send();
  }
}
