/*
 * Wraps Facebook SDK Graph API calls for the signed-in user and their friends, and holds the
 * resulting state in memory. The static fbid doubles as the login flag: GetSelfID sets it,
 * IsLoggedIn checks that it is non-empty and SignOut clears it. Friends are stored under the MD5
 * hash of their Facebook id, so lookups that take a raw id hash it before comparing. Friend scores
 * and pictures arrive asynchronously and are matched back to those entries. App requests are
 * fetched and filtered to life asks and sends, then answered with SendLife and deleted.
 */
using DG.Tweening;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager {
  #region DI

  [Inject]
  public DatabaseManager databaseManager { get; set; }

  [Inject]
  public LoadFriendDataFromServerCommand loadFriendDataFromServerCommand { get; set; }

  [Inject]
  public LoadSelfDataFromServerCommand loadSelfDataFromServerCommand { get; set; }

  #endregion


  /// <summary>
  /// Width and height in pixels requested for every profile picture.
  /// </summary>
  private const int PICTURE_WIDE = 200;
  /// <summary>
  /// Static so DatabaseManager can read it to build its FBID hash. An empty string means signed
  /// out.
  /// </summary>
  public static string fbid = string.Empty;
  public static string fbname = string.Empty;

  /// <summary>
  /// Entries are appended as friends are received, and SignOut empties the list.
  /// </summary>
  public List< FacebookFriend > facebookFriends = new List< FacebookFriend >();
  public List< FacebookAppRequest > facebookAppRequests = new List< FacebookAppRequest >();
  public Sprite profilePicture;

  public void AddFacebookFriend(FacebookFriend facebookFriend) {
    facebookFriends.Add(facebookFriend);
  }

  public List< FacebookFriend > GetFacebookFriends() {
    return facebookFriends;
  }

  /// <summary>
  /// Takes a raw id and hashes it to match the stored key. Only the first matching friend is
  /// updated, and callback fires only on a match.
  /// </summary>
  public void SetFacebookFriendProfilePicture(string facebookID, Sprite sprite, System.Action< FacebookFriend > callback = null) {
    foreach(FacebookFriend facebookFriend in facebookFriends) {
      string facebookID_md5 = Utils.Md5Sum(facebookID);

      if(facebookFriend.GetFacebookID() == facebookID_md5) {
        facebookFriend.SetProfilePicture(sprite);

        if(callback != null) {
          callback(facebookFriend);
        }
        break;
      }
    }
  }

  /// <summary>
  /// Unlike the picture setter, this takes an already-hashed id. It updates every matching entry
  /// and calls callback once for each.
  /// </summary>
  public void AddFacebookFriendScore(string fbid_md5, string rawText, System.Action< FacebookFriend > callback = null) {
    for(int i = 0; i < facebookFriends.Count; i ++) {
      if(facebookFriends[i].GetFacebookID() == fbid_md5) {
        facebookFriends[i].AddScoresFromServerData(rawText);
        if(callback != null) {
          callback(facebookFriends[i]);
        }
      }
    }
  }

  /// <summary>
  /// On success the id and name are stored statically, which switches IsLoggedIn on. Only after
  /// that is the self-data server command executed, so the server loads see a logged-in state. A
  /// missing field leaves the previous value in place.
  /// </summary>
  public void GetSelfID(TweenCallback callback = null, TweenCallback failedCallback = null) {
    FB.API("/me?fields=id,first_name", HttpMethod.GET,
      delegate (IGraphResult result) {
      if(result.Error != null) {
        Debug.LogError(result.Error);

        if(failedCallback != null) {
          failedCallback();
        }
      }
      else {
        object value;
        if(result.ResultDictionary.TryGetValue("id", out value)) {
          FacebookManager.fbid = (string)value;
        }

        if(result.ResultDictionary.TryGetValue("first_name", out value)) {
          FacebookManager.fbname = (string)value;
        }

        loadSelfDataFromServerCommand.Execute();

        if(callback != null) {
          callback();
        }
      }
    }, null);
  }

  /// <summary>
  /// The picture is replaced only for a response with no error, no cancellation and a texture.
  /// Otherwise nothing changes and callback is not called. The pivot Vector2.one / 2 is the sprite
  /// centre (0.5, 0.5).
  /// </summary>
  void OnSelfProfilePictureRequest(IGraphResult result, TweenCallback callback) {
    Debug.Log("LoadSelfProfilePicture");

    if(result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled && result.Texture != null) {
      profilePicture = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), Vector2.one / 2);

      if(callback != null) {
        callback();
      }
    }
  }

  /// <summary>
  /// Does nothing when signed out, and callback is never called then.
  /// </summary>
  public void LoadSelfProfilePicture(TweenCallback callback) {
    if(IsLoggedIn()) {
      FB.API(GraphUtil.GetPictureQuery("me", PICTURE_WIDE, PICTURE_WIDE), HttpMethod.GET, r => OnSelfProfilePictureRequest(r, callback));
    }
  }

  /// <summary>
  /// Applies the same success checks as the self picture, then hands the sprite over keyed by the
  /// raw id.
  /// </summary>
  void OnFacebookFriendProfilePictureRequest(IGraphResult result, string facebookID, System.Action< FacebookFriend > callback) {
    if(result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled && result.Texture != null) {
      Sprite sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), Vector2.one / 2);

      SetFacebookFriendProfilePicture(facebookID, sprite, callback);
    }
  }

  public void LoadFacebookFriendProfilePicture(string facebookID, System.Action< FacebookFriend > callback = null) {
    if(IsLoggedIn()) {
      FB.API(GraphUtil.GetPictureQuery(facebookID, PICTURE_WIDE, PICTURE_WIDE), HttpMethod.GET, r => OnFacebookFriendProfilePictureRequest(r, facebookID, callback));
    }
  }

  /// <summary>
  /// Requests at most 100 friends. For each entry with an id, it adds a friend keyed by the hash,
  /// starts the server score load with callback1 and the picture load with callback2. Errors are
  /// only logged.
  /// </summary>
  public void LoadFacebookFriends(System.Action< FacebookFriend > callback1 = null, System.Action< FacebookFriend > callback2 = null) {
    if(IsLoggedIn()) {
      FB.API("/me/friends?fields=id,first_name&limit=100", HttpMethod.GET,
        delegate (IGraphResult result) {
        Debug.Log("GetFriendsCallback");
        if(result.Error != null) {
          Debug.LogError(result.Error);
        }
        else {
          object value;
          if(result.ResultDictionary.TryGetValue("data", out value)) {
            foreach(Dictionary< string, object > item in(List< object >)value) {
              object id = item["id"];
              if(id != null) {
                string facebookID = (string)id;
                string facebookID_md5 = Utils.Md5Sum(facebookID);
                string facebookName = (string)item["first_name"];
                AddFacebookFriend(new FacebookFriend(facebookID_md5, facebookName));
                loadFriendDataFromServerCommand.Execute(facebookID, callback1);
                LoadFacebookFriendProfilePicture(facebookID, callback2);
              }
            }
          }
        }
      }, null);
    }
  }

  public void InviteFriends() {
    FB.AppRequest("Please check out this game!!", null, new List< object >() { "app_non_users" }, null, null, "", "Invite Friends", null);
  }

  /// <summary>
  /// The request data strings "askforlife" and "sendlife" are what GetAppRequests uses later to
  /// classify incoming requests.
  /// </summary>
  public void AskForLife() {
    FB.AppRequest("Please send me a life!", null, new List< object >() { "app_users" }, null, null, "askforlife", "Ask for Life", null);
  }

  public void SendLife(List< string > fbids) {
    FB.AppRequest("Sending you a life!", fbids, null, null, null, "sendlife", "Sending a Life", null);
  }

  /// <summary>
  /// Rebuilds facebookAppRequests, clearing it only when the response has a data list. It keeps
  /// requests that have an id, a sender id and a known data string. On error the list is left as it
  /// was and callback is not called.
  /// </summary>
  public void GetAppRequests(TweenCallback callback = null) {
    if(IsLoggedIn()) {
      FB.API("/me/apprequests", HttpMethod.GET,
        delegate (IGraphResult result) {
        Debug.Log("GetGameRequestsCallback");

        if(result.Error != null) {
          Debug.LogError(result.Error);
          return;
        }
        object value;
        if(result.ResultDictionary.TryGetValue("data", out value)) {
          facebookAppRequests.Clear();
          foreach(Dictionary< string, object > item in(List< object >)value) {
            Dictionary< string, object > sender = (Dictionary< string, object >)item["from"];
            string requestData = (string)item["data"];
            string requestId = (string)item["id"];
            if(sender != null && requestData != null && requestId != null) {
              string senderId = (string)sender["id"];
              if(senderId != null) {
                ActionType actionType = ActionType.NONE;
                if(requestData == "askforlife") {
                  actionType = ActionType.ASK_FOR_LIFE;
                }
                else if(requestData == "sendlife") {
                  actionType = ActionType.SEND_LIFE;
                }

                if(actionType != ActionType.NONE) {
                  facebookAppRequests.Add(new FacebookAppRequest(requestId, senderId, actionType));
                }
              }
            }
          }

          if(callback != null) {
            callback();
          }
        }
      }, null);
    }
  }

  /// <summary>
  /// Sends a life to every id in fbids, then deletes the pending ask-for-life requests whose sender
  /// is among them.
  /// </summary>
  public void AcceptRequestsAndSends(List< string > fbids) {
    SendLife(fbids);

    // The answered life requests are deleted by their own ids, not the senders'.
    for(int i = 0; i < facebookAppRequests.Count; i ++) {
      if(facebookAppRequests[i].GetActionType() == ActionType.ASK_FOR_LIFE && fbids.Contains(facebookAppRequests[i].GetFacebookID())) {
        DeleteAppRequest(facebookAppRequests[i].GetRequestID());
      }
    }
  }

  /// <summary>
  /// The request id itself is used as the Graph path for the delete. The result is only logged.
  /// </summary>
  public void DeleteAppRequest(string requestId) {
    FB.API(requestId, HttpMethod.DELETE,
      delegate (IGraphResult result) {
      Debug.Log(requestId + " deleted");
    });
  }

  /// <summary>
  /// Hashes the raw id before comparing and stops at the first match. It returns null when there is
  /// no match or when the matched friend's name is empty.
  /// </summary>
  public FacebookFriend GetFacebookFriendByID(string fbid) {
    for(int i = 0; i < facebookFriends.Count; i ++) {
      FacebookFriend facebookFriend = facebookFriends[i];

      if(facebookFriend.GetFacebookID() == Utils.Md5Sum(fbid)) {
        if(facebookFriend.GetFacebookName() != "") {
          return facebookFriend;
        }
        break;
      }
    }

    return null;
  }

  /// <summary>
  /// Login is judged only by fbid being non-empty. The SDK session is not consulted.
  /// </summary>
  public bool IsLoggedIn() {
    return FacebookManager.fbid != "";
  }

  /// <summary>
  /// Clears identity, picture and friends. facebookAppRequests is kept.
  /// </summary>
  public void SignOut() {
    FacebookManager.fbid = "";
    FacebookManager.fbname = "";
    profilePicture = null;
    facebookFriends.Clear();
  }
} 
