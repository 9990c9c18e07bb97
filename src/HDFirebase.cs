/*
 * A persistent singleton that links the game to Firebase through a Facebook login. It signs in to
 * Firebase Auth with the Facebook access token, then reads and writes the player's game state and
 * per-room data under the game_states and rooms nodes, keyed by the Facebook user ID. Every
 * database call goes through ConnectFirebaseAsync, which signs in on demand and queues callers
 * that arrive while a sign-in is running. Tasks are awaited by a frame-polling coroutine with a
 * time limit. When background sync is on, pausing saves local state, and resuming compares it with
 * the stored state to choose between load and save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.RemoteConfig;
using Facebook.Unity;
using System.Threading.Tasks;

public sealed class HDFirebase : MonoBehaviour
{
	/// <summary>
	/// Seconds, summed from Time.deltaTime, that ContinueWith waits for a task before running its
	/// continuation anyway.
	/// </summary>
	const float TASK_TIMEOUT = 5f;

    /// <summary>
    /// Gates both the save on pause or quit and the sync on resume; it is off by default.
    /// </summary>
    public static bool BackgroudSyncIsEnabled = false;

    const string GAME_STATES = "game_states";

	const string ROOMS = "rooms";

    /// <summary>
    /// Lock object guarding the create-once check in Initialize.
    /// </summary>
    static object singleton = new object();

    public static HDFirebase Instance
    { get; private set; }

    Player player;
    /// <summary>
    /// Static, and set only by InitializeFirebaseComponents after the Remote Config defaults are
    /// registered; ConnectFirebaseAsync does nothing while it is false.
    /// </summary>
    static Boolean firebaseInitialized = false;

    DatabaseReference db;

	FirebaseAuth firebaseAuth;
	/// <summary>
	/// ConnectFirebaseAsync treats a non-null value as already signed in and runs its action at
	/// once.
	/// </summary>
	FirebaseUser firebaseUser = null;

    string facebookUserId;

	/// <summary>
	/// True while a sign-in task is running; requests that arrive then go into
	/// pendingConnectActions and run after that sign-in succeeds.
	/// </summary>
	bool firebaseIsConnecting;
	List<Action> pendingConnectActions = new List<Action>();
	/// <summary>
	/// Pause and resume flip this flag, so only an actual change of state saves or syncs, and a
	/// repeated event of the same kind does nothing.
	/// </summary>
	bool applicationIsRunning;

    /// <summary>
    /// Creates the singleton once, on a new GameObject kept across scene loads, and stores the
    /// player used by sync. Later calls change nothing, including the stored player.
    /// </summary>
    public static void Initialize(Player thePlayer)
    {
        lock (singleton)
        {
            // Unity's bool conversion treats a destroyed component as absent, so a new instance is
            // created in that case too.
            if (!HDFirebase.Instance)
            {
                var obj = new GameObject("My Firebase");
                HDFirebase.Instance = obj.AddComponent<HDFirebase>();
                if (HDFirebase.Instance)
                {
                    HDFirebase.Instance.player = thePlayer;
                    GameObject.DontDestroyOnLoad(obj);
                }
            }
        }
    }

    /// <summary>
    /// Also sends a Facebook app activation event when the SDK is initialized; returns false until
    /// FB.Init has completed.
    /// </summary>
    public bool FacebookIsLoggedIn()
	{
		bool isLoggedIn = false;

		if (FB.IsInitialized)
		{
			FB.ActivateApp();

			isLoggedIn = FB.IsLoggedIn;
		}

		return isLoggedIn;
	}

    /// <summary>
    /// Remote Config defaults are set, marking Firebase initialized, before Facebook init starts;
    /// neither step waits for the other.
    /// </summary>
    void Start()
    {
        Debug.LogError("#####HDFirebase Start######");
        InitializeFirebaseComponents();
        InitFacebook();
    }

    void OnDestroy()
	{
		if (firebaseAuth != null)
		{
			firebaseAuth.StateChanged -= OnFirebaseAuthStateChanged;
			firebaseAuth = null;
		}
	}

	/// <summary>
	/// Called by Firebase Auth on auth state changes; firebaseUser only changes when the current
	/// user differs. A change to a non-null user counts as a sign-in, and a change to null from a
	/// previous user is logged as a sign-out.
	/// </summary>
	void OnFirebaseAuthStateChanged(object sender, EventArgs e)
	{
		if (firebaseAuth.CurrentUser != firebaseUser)
		{
			bool signedIn = firebaseUser != firebaseAuth.CurrentUser && firebaseAuth.CurrentUser != null;

			if (!signedIn && firebaseUser != null)
				Debug.Log("FIREBASE: signed out " + firebaseUser.UserId);

			firebaseUser = firebaseAuth.CurrentUser;

			if (signedIn)
				Debug.Log("FIREBASE: signed in " + firebaseUser.UserId);
		}
	}

	void InitFacebook(InitDelegate onInitComplete = null)
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
			return;
		}

		FB.Init(onInitComplete);
	}

    /// <summary>
    /// Runs onSucceed once signed in: at once if a user already exists, after the sign-in task if
    /// this call starts one, or later from the queue if a sign-in is already running. If Firebase
    /// is not initialized or Facebook is not logged in, onSucceed is dropped, so the caller's own
    /// callback never fires.
    /// </summary>
    void ConnectFirebaseAsync(Action onSucceed)
    {
        if (firebaseInitialized && FacebookIsLoggedIn())
		{
			if (firebaseUser == null)
			{
				if (!firebaseIsConnecting)
				{
					firebaseIsConnecting = true;
					firebaseAuth = FirebaseAuth.DefaultInstance;
					firebaseAuth.StateChanged += OnFirebaseAuthStateChanged;

					AccessToken aToken = AccessToken.CurrentAccessToken;
					Credential credential = FacebookAuthProvider.GetCredential(aToken.TokenString);

					// The continuation copies and clears the queue first, so queued actions are
					// dropped when sign-in fails. A task still running at the timeout is neither
					// canceled nor faulted, so it takes the success branch.
					var task = firebaseAuth.SignInWithCredentialAsync(credential);
					ContinueTask(task, () =>
					{
						var pending = new List<Action>(pendingConnectActions);
						pendingConnectActions.Clear();

						if (task.IsCanceled == false && task.IsFaulted == false)
						{
							db = FirebaseDatabase.DefaultInstance.RootReference;
							if (onSucceed != null)
								onSucceed();
							foreach (var pendingAction in pending)
								pendingAction();
						}

						firebaseIsConnecting = false;
					});

                    // Set as soon as sign-in starts, before it finishes; every database path uses
                    // this ID as its key.
                    facebookUserId = aToken.UserId;
                }
				else if (onSucceed != null)
				{
					pendingConnectActions.Add(onSucceed);
				}
			}
			else 
			{
				if (onSucceed != null)
					onSucceed();
			}
		}
	}

	/// <summary>
	/// Bridges a Task to this MonoBehaviour's coroutines, so continuations run on Unity's main
	/// thread during frame updates.
	/// </summary>
	void ContinueTask(Task task, Action continuation = null)
	{
		StartCoroutine(ContinueWith(task, continuation));
	}

	/// <summary>
	/// Polls once per frame until the task ends or about TASK_TIMEOUT seconds of frame time pass,
	/// then runs the continuation either way, so callers must check the task state themselves. A
	/// null task runs the continuation immediately.
	/// </summary>
	public static IEnumerator ContinueWith(Task task, Action continuation = null)
	{
		if (task != null)
		{
			for (float t = 0f; !task.IsCompleted &&
							   !task.IsCanceled &&
							   !task.IsFaulted &&
							   t < TASK_TIMEOUT; t += Time.deltaTime)
			{
				yield return null;
			}
		}

		if (continuation != null)
			continuation();
	}

	#region LOAD AND SAVE GAME STATE FROM FIREBASE

    /// <summary>
    /// Writes the whole state as raw JSON at game_states/&lt;Facebook ID&gt;, replacing what was
    /// stored. callback runs after a fault, cancel, completion or timeout alike, but not if the
    /// connect step drops the action.
    /// </summary>
    public void SaveGameStateAsync(GameState data, Action callback = null)
    {
        ConnectFirebaseAsync(() =>
        {
            string json = data.ToJson();

            var saveTask = db.Child(GAME_STATES)
                          .Child(facebookUserId)
                          .SetRawJsonValueAsync(json);

            ContinueTask(saveTask, () =>
            {
                if (saveTask.IsFaulted)
                {
                    Debug.Log("SaveGameStateAsync ()" + " FAULTED");
                }
                else
                if (saveTask.IsCanceled)
                {
                    Debug.Log("SaveGameStateAsync ()" + " CANCELED");
                }
                else
                {
                    Debug.Log("SaveGameStateAsync ()" + " COMPLETED");
                }

                if (callback != null)
                    callback();
            });
        });
    }


    /// <summary>
    /// callback receives null when the read fails, times out, or the node does not exist.
    /// </summary>
    public void FindGameStateAsync(Action < GameState> callback)
    {
        ConnectFirebaseAsync(() =>
        {
            var findTask = db.Child(GAME_STATES)
                           .Child(facebookUserId)
                           .GetValueAsync();

            ContinueTask(findTask, () =>
            {
                GameState foundState = null;
                // IsCompleted stays false when the timeout ended the wait, which keeps Result from
                // being read on an unfinished task.
                if (findTask.IsCompleted && findTask.IsFaulted==false)
                {
                    DataSnapshot snapshot = findTask.Result;
                    if (snapshot != null && snapshot.Exists)
                    {
                        foundState = GameState.FromJson(snapshot.GetRawJsonValue());

                        Debug.Log("FindGameStateAsync ()" + " SUCCEED");
                    }
                }

                if (callback != null)
                    callback(foundState);
            });
        });
    }


    /// <summary>
    /// Reads rooms/&lt;Facebook ID&gt;/&lt;roomName&gt;. The room name is passed back with the
    /// result, so one callback can serve many loads running at once.
    /// </summary>
    public void LoadPlayerRoomAsync(string roomName, Action<string, Room> callback)
    {
        ConnectFirebaseAsync(() =>
        {
            var findTask = db.Child(ROOMS)
                          .Child(facebookUserId)
                          .Child(roomName)
                          .GetValueAsync();

            ContinueTask(findTask, () =>
            {
                Room saveRoom = null;
                if (findTask.IsCompleted && findTask.IsFaulted==false)
                {
                    DataSnapshot snapshot = findTask.Result;
                    if (snapshot != null && snapshot.Exists)
                    {
                        saveRoom = Room.FromJson(snapshot.GetRawJsonValue());

                        Debug.Log("LoadPlayerRoomAsync ()" + " SUCCEED");
                    }
                }

                callback?.Invoke(roomName, saveRoom);
            });
        });
    }


    /// <summary>
    /// Does nothing, and never calls callback, when data is null or roomName is null or empty.
    /// </summary>
    public void SavePlayerRoomAsync(string roomName, Room data, Action callback = null)
    {
        if (data != null && !string.IsNullOrEmpty(roomName))
        {
            ConnectFirebaseAsync(() =>
            {
                string json = data.ToJson();

                var saveTask = db.Child(ROOMS)
                              .Child(facebookUserId)
                              .Child(roomName)
                              .SetRawJsonValueAsync(json);

                ContinueTask(saveTask, () =>
                {
                    if (saveTask.IsFaulted)
                    {
                        Debug.Log("SavePlayerRoomAsync ()" + " FAULTED");
                    }
                    else
                    if (saveTask.IsCanceled)
                    {
                        Debug.Log("SavePlayerRoomAsync ()" + " CANCELED");
                    }
                    else
                    {
                        Debug.Log("SavePlayerRoomAsync ()" + " COMPLETED");
                    }

                    callback?.Invoke();
                });
            });
        }
    }

	#endregion

	#region AUTO SYNC

	/// <summary>
	/// Unity passes true on pause and false on resume; the called methods only act on a real change
	/// of applicationIsRunning.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
    {
		if (pauseStatus)
    		PauseApplication();
		else
			ResumeApplication();
	}

    /// <summary>
    /// Quitting takes the same save path as pausing.
    /// </summary>
    void OnApplicationQuit()
    {
        PauseApplication(false);
    }

    void PauseApplication(bool pauseOrExiting = true)
    {
        if (applicationIsRunning)
        {
            applicationIsRunning = false;

            if (BackgroudSyncIsEnabled)
            {
                SaveCurrentGameState();
            }
        }
    }

    void ResumeApplication(bool resumeOrStarting = true)
    {
        if (!applicationIsRunning)
        {
            applicationIsRunning = true;

            if (BackgroudSyncIsEnabled)
            {
                // If the sync loads remote state, HDRoomRoot.instance.Restart runs as the loading
                // callback; a sync that saves instead has no callback.
                SyncGameState(HDRoomRoot.instance.Restart);
            }
        }
    }

    /// <summary>
    /// Remote state wins when its level is above 0 and either exceeds the local last played level,
    /// or equals it with a positive timestamp newer than the last sync. For example, local 12 and
    /// remote 12 with a later timestamp loads, while remote 11 saves local. A null found state also
    /// saves.
    /// </summary>
    void SyncGameState(Action onLoadingComplete = null, Action onSavingComplete = null)
    {
        FindGameStateAsync(
            (foundState) =>
            {
                long syncTimestamp = player.FirebaseSyncTimestamp;
                if (foundState != null && foundState.level > 0 &&
                   (player.LastPlayedLevelNumber < foundState.level ||
                   (player.LastPlayedLevelNumber == foundState.level && foundState.timestamp > 0
                    &&
                    syncTimestamp < foundState.timestamp
                    )
                   )
                   )
                {
                    LoadGameState(foundState, onLoadingComplete);
                }
                else
                {
                    SaveCurrentGameState(onSavingComplete);
                }
            }
        );
    }

    #endregion

    #region GAME STATE - LOAD AND SAVE

    /// <summary>
    /// Copies the scalar fields onto the player, then starts one room load per regular room and per
    /// bonus room. callback runs only when the load for HDBonusRoom.LastRoomName returns, which
    /// need not be the last load to finish.
    /// </summary>
    public void LoadGameState(GameState state, Action callback = null)
    {
		if (player != null && state != null)
		{
			player.SetLastPlayedLevelNumber(state.level);
			player.Coins = state.coinsAmount;
			player.CurrentRoomNumber = state.room;
			player.FirebaseSyncTimestamp = state.timestamp;
            player.SetLastCompleteRoom(state.lastCompleteRoom);
            
			// A stored bean amount of 0 or less leaves the player's current beans untouched.
			if (state.beansAmount > 0)
				player.BeanAmount = state.beansAmount;

            HDRoomRoot.ForEachRoom(
                roomNumber =>
                {
                    LoadPlayerRoomAsync(roomNumber.ToString(),
                                        HDRoomRoot.SetPlayerStuff);
                }
            );

            HDBonusRoom.ForEachRoom(
                roomName =>
                {
                    LoadPlayerRoomAsync(roomName,
                                        (string loadRoomName, Room room) =>
                                        {
                                            HDRoomRoot.SetPlayerStuff(loadRoomName, room);

                                            if (loadRoomName == HDBonusRoom.LastRoomName)
                                                callback?.Invoke();
                                        }
                                       );
                }
            );
        }
    }

    /// <summary>
    /// The state and each room are written as separate requests that are not awaited; callback runs
    /// right away, before any write finishes.
    /// </summary>
    public void SaveCurrentGameState(Action callback = null)
	{
		if (player != null)
		{
			var state = new GameState();
			state.level = player.LastPlayedLevelNumber;
			state.coinsAmount = player.Coins;
			state.room = player.CurrentRoomNumber;
            state.lastCompleteRoom = player.GetLastCompleteRoom();
            state.statsUIDView = player.GetStatsUIDView();
            state.timestamp = GameState.CreateTimestamp();

			state.beansAmount = player.BeanAmount;

            SaveGameStateAsync(state);

			// Marked as synced as soon as the save starts, so the next SyncGameState compares
			// against this timestamp even if the write fails.
			player.FirebaseSyncTimestamp = state.timestamp;

            HDRoomRoot.ForEachRoom(
                roomNumber =>
                {
                    string roomName = roomNumber.ToString();
                    Room room = HDRoomRoot.CreateFirebaseRoom(roomName);
                    SavePlayerRoomAsync(roomName, room);
                }
            );

            HDBonusRoom.ForEachRoom(
                roomName =>
                {
                    Room room = HDRoomRoot.CreateFirebaseRoom(roomName);
                    SavePlayerRoomAsync(roomName, room);
                }
            );

            if (callback != null)
                callback();
        }
    }

    #endregion

    #region REMOTE CONFIG

    /// <summary>
    /// Registers in-app defaults that apply until fetched values are activated, then marks Firebase
    /// as initialized for ConnectFirebaseAsync.
    /// </summary>
    void InitializeFirebaseComponents()
    {
        var defaults = new System.Collections.Generic.Dictionary<string, object>
        {
            { "next_bonus_room", "br1" },
            { "next_bonus_room_activated", DateTime.MinValue },
            { "bonus_room_expired_in_minutes", 48*60 },
            { "DEBUG_next_bonus_room", "br1" },
            { "DEBUG_next_bonus_room_activated", DateTime.MinValue },
            { "DEBUG_bonus_room_expired_in_minutes", 48*60 },

            { "gplay_version_build", 0 },
            { "ios_version_build", 0 },
        };
        FirebaseRemoteConfig.SetDefaults(defaults);

        firebaseInitialized = true;
    }

    public void FetchRemoteConfigAsync(Action callback = null)
    {
        // TimeSpan.Zero requests a fetch regardless of cache age; fetched values take effect only
        // after ActivateFetched.
        var fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);

        ContinueTask(fetchTask, () =>
        {
            var info = FirebaseRemoteConfig.Info;
            // A failed or timed-out fetch leaves the active values unchanged; callback runs either
            // way.
            if (info.LastFetchStatus == LastFetchStatus.Success)
            {
                FirebaseRemoteConfig.ActivateFetched();
            }

            callback?.Invoke();
        });
    }

    public static bool IsInitialized()
	{
		return firebaseInitialized;
	}

    /// <summary>
    /// The key is built from the room name; for example, "br1" reads "br1_active".
    /// </summary>
    public bool GetBonusRoomActive(string roomName)
    {
        return FirebaseRemoteConfig.GetValue(roomName + "_active").BooleanValue;
    }

    /// <summary>
    /// The long value is cast to int, so values outside the int range wrap.
    /// </summary>
    public int GetBonusRoomActivateInDays(string roomName)
    {
        return (int)FirebaseRemoteConfig.GetValue(roomName+"_activate_in_days").LongValue;
    }

    /// <summary>
    /// With "gplay" or "ios" as rootName, this reads the build numbers seeded to 0 in the defaults.
    /// </summary>
    public int GetVersionBuild(string rootName)
    {
        return (int)FirebaseRemoteConfig.GetValue(rootName + "_version_build").LongValue;
    }

    public static void GetRemoteConfig(string key, out string value, string defaultValue = null)
    {
        value = FirebaseRemoteConfig.GetValue(key).StringValue;
    }

    public static void GetRemoteConfig(string key, out int value, int defaultValue = 0)
    {
        value = (int)FirebaseRemoteConfig.GetValue(key).LongValue;
    }
    #endregion

    #region STRUCT - GAME STATE

    /// <summary>
    /// Serialized with Unity's JsonUtility, which uses the field names as JSON keys in the
    /// database, so renaming a field leaves that value at its default when older saves load.
    /// </summary>
    [Serializable]
    public sealed class GameState
    {
        [SerializeField]
        public long timestamp;

        [SerializeField]
        public int level;

        [SerializeField]
        public int room;

        [SerializeField]
        public int coinsAmount;

		[SerializeField]
		public int beansAmount;

        [SerializeField]
        public string statsUIDView;

        [SerializeField]
        public int lastCompleteRoom;

        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        public static GameState FromJson(string json)
        {
            return JsonUtility.FromJson<GameState>(json);
        }

        /// <summary>
        /// UTC ticks in 100-nanosecond units, so values compare the same way across devices in any
        /// time zone.
        /// </summary>
        public static long CreateTimestamp()
        {
            return DateTimeOffset.UtcNow.UtcTicks;
        }
    }

    #endregion

    #region STRUCT - ROOM

    /// <summary>
    /// Per-room data saved under rooms/&lt;Facebook ID&gt;/&lt;room&gt;: the items, a separate star
    /// item, the room state, and an expiry kept as a string, since JsonUtility does not serialize
    /// DateTime or nullable values.
    /// </summary>
    [Serializable]
    public sealed class Room
    {
		public List<Stuff> stuffList = new List<Stuff>();

        public Stuff starStuff;
        public RoomState state;
        public string expiredString;

        /// <summary>
        /// Formats with the current culture; null stores an empty string.
        /// </summary>
        public void SetExpired(DateTime? value)
        {
            expiredString = value.HasValue ? value.ToString() : string.Empty;
        }

        /// <summary>
        /// Empty or unparsable text gives null; parsing uses the current culture, as SetExpired
        /// does when writing.
        /// </summary>
        public DateTime? GetExpired()
        {
            try
            {
                return DateTime.Parse(expiredString);
            }
            catch
            {
                return null;
            }
        }

        #region JSON STUFF

        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        public static Room FromJson(string json)
        {
            return JsonUtility.FromJson<Room>(json);
        }

		/// <summary>
		/// One room item: its name, whether it is mounted, and which variant index is chosen.
		/// </summary>
		[Serializable]
		public sealed class Stuff
		{
			public string name;

            public bool isMounted;
            public int variantIndex;


            public Stuff()
			{	
				
			}
		}
		#endregion

    }

	#endregion
}
