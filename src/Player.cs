using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persists progress in PlayerPrefs; most setters write immediately, so each assignment is a
/// disk-backed write.
/// </summary>
public class Player : ObserverInterface
{
    private string testGroup;

    private const string PLAYER_PREFS_LEVEL_SCORE_LIST = "PlayerScoreList";
    private const char PLAYER_PREFS_LEVEL_SCORE_LIST_SEPARATOR = ',';

    private const string PLAYER_PREFS_LEVEL_STARS_LIST = "PlayerStarsList";
    private const string PLAYER_UNLOCKED_ROOM = "MaxUnlockedRoom";
    private const string LAST_COMPLETE_ROOM = "last-complete-room";
    private const string BUILD_VERSION_UP = "build-version-up";

    private const string PLAYER_MODIFIED_TIMESTAMP = "ModifiedTimestamp";
    private const char PLAYER_PREFS_LEVEL_STARS_LIST_SEPARATOR = ',';

    private const string PLAYER_PREFS_ROOM = "PlayerRoom";
    private const string LEVELS_TESTER_TAG = "T";

    // Life
    private const string PLAYER_PREFS_LIFE = "Life";

	// Seconds needed to regain one life
	private const int LIFE_PERIOD_SECONDS = 1800;

	private int _life;
	private const string PLAYER_PREFS_LIFE_INCREASED = "LifeLastIncreasedTime";
	private DateTime _lifeIncreased;

	/// <summary>
	/// Setting Lives only persists the value; observers learn of it through playerLife or
	/// playerLifeTimer elsewhere.
	/// </summary>
	public int Lives { get { return _life; }
		set { _life = value;
			PlayerPrefs.SetInt (PLAYER_PREFS_LIFE, value);
		} }

	// Time of life increased, for live status-timer
	public DateTime LifeIncreased { get { return _lifeIncreased; }
		set { _lifeIncreased = value;
			// Stored as DateTime.ToBinary text so that the kind and ticks round-trip through
			// FromBinary.
			PlayerPrefs.SetString (PLAYER_PREFS_LIFE_INCREASED, value.ToBinary().ToString());
		} }

	/// <summary>
	/// The last daily bonus time.
	/// </summary>
	public DateTime lastDailyBonusTime {get;set;}
	/// <summary>
	/// The last time of the daily bonus.
	/// </summary>
	/// <value>The last daily bonus time.</value>
	public DateTime LastDailyBonusTime {get{return lastDailyBonusTime;} set{
			lastDailyBonusTime = value;
			PlayerPrefs.SetString ("LastDailyBonusTime", value.ToBinary().ToString());
		}}

	/// <summary>
	/// Determines if the player has daily bonus chance
	/// </summary>
	/// <value><c>true</c> if the player HAS DAILY BONUS CHANCE; otherwise, <c>false</c>.</value>
	public bool HasDailyBonusChance {
		get{
			if (PlayerPrefs.HasKey ("LastDailyBonusTime")) {
				// 64800 seconds is 18 hours, so a bonus taken at 09:00 is offered again from 03:00
				// the next day.
				if ((DateTime.Now - LastDailyBonusTime).TotalSeconds < 64800 /*18 hours*/) {
					return false;
				}
			}
			// With no stored time the bonus is always available, including on first launch.
			return true;
		}
	}
		
	public void RateUsShowed()
	{
		PlayerPrefs.SetInt("HasRateUSShowed",1);
	}
	/// <summary>
	/// It is Rate US the shown and/or satisfy.
	/// </summary>
	/// <value><c>true</c> if it is rate us the shown and/or satisfy; otherwise, <c>false</c>.</value>
	public bool HasRateUsShowed
	{
		get{
			// Only key presence matters; the stored value is never read.
			if (PlayerPrefs.HasKey("HasRateUSShowed"))
				return true;
			return false;
		}
	}

	/// <summary>
	/// Gets or sets the last time of the coin pot.
	/// </summary>
	/// <value>The last coin pot time.</value>
	public DateTime LastCoinPotTime{get{
			if (PlayerPrefs.HasKey ("FreeCoinLastAcquisitionTime")) {
				return DateTime.FromBinary (Convert.ToInt64 (PlayerPrefs.GetString ("FreeCoinLastAcquisitionTime")));
			}
			// The first read writes a fixed past date, so the pot counts as long overdue.
			DateTime ret = new DateTime(2018,01,01);
			PlayerPrefs.SetString ("FreeCoinLastAcquisitionTime", ret.ToBinary().ToString());
			return ret;
	}set{PlayerPrefs.SetString ("FreeCoinLastAcquisitionTime", value.ToBinary().ToString());}}

    public int Gems
    {
        get{
			// A new player starts with 35 gems until the first write.
			return PlayerPrefs.GetInt("Gem", 35);
        }
        set{
            PlayerPrefs.SetInt("Gem", value);
            // playerGems is injected, so setting Gems from the constructor would fail before
            // injection.
            this.playerGems.SetAmount(value);
        }
    }
	
    /// <summary>
    /// Gets or sets the number of coins.
    /// </summary>
    /// <value>The coins.</value>
    public int Coins{
		// A new player starts with 1000 coins.
		get{return PlayerPrefs.GetInt("CoinAmount",1000);}
		set{PlayerPrefs.SetInt("CoinAmount", value);}
	}

    /// <summary>
    /// Gets or sets the number of beans.
    /// </summary>
    /// <value>The beans.</value>
    public int BeanAmount{
		get{return PlayerPrefs.GetInt("BeanAmount",0);}
		set{PlayerPrefs.SetInt("BeanAmount", value);}
	}
  
	/// <summary>
	/// The CurrentRoomNumber.
	/// </summary>
	/// <value>The CurrentRoomNumber</value>
	public int CurrentRoomNumber{get{return PlayerPrefs.GetInt(PLAYER_PREFS_ROOM,1);}
		set{PlayerPrefs.SetInt(PLAYER_PREFS_ROOM, value);}}

	public int GetMaxUnlockedRoom()
	{
		return PlayerPrefs.GetInt(PLAYER_UNLOCKED_ROOM,1);
	}
	
	[Inject]
	public PlayerLife playerLife { get; set; }
	[Inject]
	public PlayerLifeTimer playerLifeTimer { get; set; }
    [Inject]
    public PlayerGems playerGems { get; set; }
    [Inject]
    public PlayerBoosterAsset playerBoosterAsset { get; set; }
    [Inject]
    public StatsManager statsManager { get; set; }

    /// <summary>
    /// Gets or sets the firebase synchronize time
    /// </summary>
    /// <value>timestamp number</value>
    public long FirebaseSyncTimestamp
    {
        // Stored as a string because PlayerPrefs has no long setter; a missing key reads as 0.
        get { return long.Parse( PlayerPrefs.GetString(PLAYER_MODIFIED_TIMESTAMP, "0")); }
        set { PlayerPrefs.SetString(PLAYER_MODIFIED_TIMESTAMP, value.ToString()); }
    }

    public int LevelNumber { get; set; }

    public int LastPlayedLevelNumber { get; private set; }

    public void SetLastPlayedLevelNumber(int levelNumber)
    {
        this.LastPlayedLevelNumber = levelNumber;
        PlayerPrefs.SetInt("LastPlayedLevelNumber", levelNumber);
    }


    public bool SuccessfullyBeatLastLevel { get; set; }

    /// <summary>
    /// simdiki hamle sayýsý
    /// </summary>
    /// <value>The moves.</value>
    public int Moves { get; set; }

    /// <summary>
    /// Hedefte kalan hamle(X in Hamle kaldý) için bu deðer olmalý
    /// </summary>
    /// <value>The remaining moves.</value>
    public int RemainingMoves { get; set; }

    /// <summary>
    /// Ayni tur icinde ikinci ve ustu hamle yapinca artan deger
    /// </summary>
    /// <value>The turn attempt count.</value>
    public int turnAttemptCount { get; set; }

    /// <summary>
    /// The extra moves count.
    /// </summary>
    /// <value>The extra moves count.</value>
    public int extraMovesCount { get; set; }
	
    public int LastPlayedScore { get; set; }

    public int LastPlayedStars { get; set; }
    public HashSet<BoosterType> boosters;
    public List<int> scoreList;
    public List<int> starsList;
    public Dictionary<BoosterType, int> boosterAssets;

    [PostConstruct]
    public void OnPostConstruct()
    {
        // Attaching happens here rather than in the constructor because injected members are not
        // set until after construction.
        this.playerLifeTimer.Attach(this);
    }


    /// <summary>
    /// The constructor runs before injection, so RefreshLife is called without ticking the timer,
    /// which is still null.
    /// </summary>
    public Player()
    {
        //Life booster
        RefreshLife(false);

        //Daily bonus
        if (PlayerPrefs.HasKey("LastDailyBonusTime"))
        lastDailyBonusTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LastDailyBonusTime")));

        //Level selection
        this.LastPlayedLevelNumber = PlayerPrefs.GetInt("LastPlayedLevelNumber", 1);
        this.LevelNumber = this.LastPlayedLevelNumber;

        //Objective
        this.SuccessfullyBeatLastLevel = false;
        this.Moves = 0;

        // Booster counts must be loaded before any Has/Set/Add call, since those read
        // boosterAssets.
        this.InitBoosterAssets();

        this.boosters = new HashSet<BoosterType>();

        this.scoreList = this.CreateLevelScoreList();

        this.starsList = this.CreateLevelStarsList();

        this.levelDifficulties = new Dictionary<int,int>();
    }

    private List<int> CreateLevelScoreList()
    {
        List<int> list = new List<int>();

        string values = PlayerPrefs.GetString(PLAYER_PREFS_LEVEL_SCORE_LIST, string.Empty);
        // An empty string yields an empty list, and every level past the list is treated as
        // unplayed.
        if(values != string.Empty)
        {
            string[] temp = values.Split(PLAYER_PREFS_LEVEL_SCORE_LIST_SEPARATOR);
            if(temp != null && temp.Length > 0)
            {
                for(int i = 0, n = temp.Length; i < n; i++)
                {
                    // int.Parse throws on a malformed entry, so a corrupted saved list stops
                    // construction.
                    list.Add(int.Parse(temp[i]));
                }
            }
        }

        return list;
    }

    private List<int> CreateLevelStarsList()
    {
        List<int> list = new List<int>();

        string values = PlayerPrefs.GetString(PLAYER_PREFS_LEVEL_STARS_LIST, string.Empty);
        if(values != string.Empty)
        {
            string[] temp = values.Split(PLAYER_PREFS_LEVEL_STARS_LIST_SEPARATOR);
            if(temp != null && temp.Length > 0)
            {
                for(int i = 0, n = temp.Length; i < n; i++)
                {
                    list.Add(int.Parse(temp[i]));
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Adds to pre level booster list.
    /// </summary>
    /// <param name="type">Type.</param>
    public void AddToPreLevelBoosterList(BoosterType type)
    {
        this.boosters.Add(type);
    }

    /// <summary>
    /// Removes from pre level booster list.
    /// </summary>
    /// <param name="type">Type.</param>
    public void RemoveFromPreLevelBoosterList(BoosterType type)
    {
        this.boosters.Remove(type);
    }

    /// <summary>
    /// Gets the pre level booster list.
    /// </summary>
    /// <returns>The pre level booster list.</returns>
    public HashSet<BoosterType> GetPreLevelBoosterList()
    {
        return this.boosters;
    }

    public void ResetBoosterAssets()
    {
        // Writes 0 for every enum value, NONE included, to both the dictionary and PlayerPrefs.
        foreach (BoosterType boosterType in Enum.GetValues(typeof(BoosterType)))
        {
            SetBoosterAsset(boosterType, 0);
        }
    }
    

    public Dictionary<int, int> levelDifficulties;


    private void InitBoosterAssets()
    {
        if (boosterAssets == null)
        {
            boosterAssets = new Dictionary<BoosterType, int>();
            foreach (BoosterType boosterType in Enum.GetValues(typeof(BoosterType)))
            {
                // save false reads PlayerPrefs into the dictionary; save true writes the
                // dictionary count out.
                UpdateBoosterAsset_PlayerPrefs(boosterType, false);
            }
        }
    }
    

    private void UpdateBoosterAsset_PlayerPrefs(BoosterType boosterType, bool save = true)
    {
        int count = 0;
        string key = "Booster" + boosterType.ToString();
        if (save)
        {
            // The out value is written whatever the result, so a zero or negative count is still
            // saved.
            this.HasBoosterAsset(boosterType, out count);
            PlayerPrefs.SetInt(key, count);
        }
        else
        {
            count = PlayerPrefs.GetInt(key, count);
            boosterAssets[boosterType] = count;
        }
    }

    public bool HasBoosterAsset(BoosterType boosterType, out int amount)
    {
        amount = 0;
        // Returns false for zero or negative counts, but amount still carries the stored value.
        return (boosterAssets.TryGetValue(boosterType, out amount) && amount > 0);
    }

	public void SetBoosterAsset(BoosterType boosterType, int amount)
    {
        boosterAssets[boosterType] = amount;
        UpdateBoosterAsset_PlayerPrefs(boosterType);
    }

    public void AddBoosterAsset(BoosterType boosterType, int additionalAmount)
    {
        // Zero is skipped to avoid a needless PlayerPrefs write.
        if (additionalAmount == 0)
            return;



        int count;
        HasBoosterAsset(boosterType, out count);
        // A negative additionalAmount lowers the count, with no floor at zero.
        SetBoosterAsset(boosterType, count + additionalAmount);
    }

	public void RefreshBoosterAssets()
	{
		foreach( KeyValuePair<BoosterType, int> ba in boosterAssets ) {
			this.playerBoosterAsset.SetAmount(ba.Value, ba.Key);
		}

	}

    public void IncreaseBoosterAsset(BoosterType boosterType, int delta = 1)
    {
        int count;
        HasBoosterAsset(boosterType, out count);
        count += delta;
        SetBoosterAsset(boosterType, count);
        // Unlike Set/Add, this also notifies observers through playerBoosterAsset.
        this.playerBoosterAsset.SetAmount(count, boosterType);
    }

    public void DecreaseBoosterAsset(BoosterType boosterType)
    {
        int count;
        HasBoosterAsset(boosterType, out count);
        // Saves count - 1 even when the count is already 0.
        SetBoosterAsset(boosterType, count - 1);
        statsManager.logUseBooster(LevelNumber, boosterType);
    }

    /// <summary>
    /// Gets the score.
    /// </summary>
    /// <returns>The score.</returns>
    /// <param name="levelNumber">Level number.</param>
    public int GetScore(int levelNumber)
    {
		// Levels are 1-based; -1 means no score is recorded. A levelNumber of 0 or less reaches
		// the indexer.
		if( levelNumber > this.scoreList.Count ) {
			return -1;
		}
        return this.scoreList[levelNumber - 1];
    }

    /// <summary>
    /// Sets the score.
    /// </summary>
    /// <param name="levelNumber">Level number.</param>
    /// <param name="score">Score.</param>
    public void SetScore(int levelNumber, int score)
    {
        if(levelNumber == this.scoreList.Count + 1)
        {
            this.scoreList.Add(score);
        }
        else if(levelNumber <= this.scoreList.Count)
        {
            this.scoreList[levelNumber-1] = score; //High score is exist
        }
        else if(levelNumber > this.scoreList.Count)
        {
            // Skipped levels are filled with a score of 100 so the list stays indexed by level.
            // For example, setting level 5 on a 2-entry list adds 100, 100 and then the score.
            while(this.scoreList.Count < levelNumber - 1)
            {
                this.scoreList.Add(100);
            }
            this.scoreList.Add(score);
        }
        
        //Save points
        string scoreString = "";
        for (int i = 0; i < this.scoreList.Count; i++)
        {
            if (i > 0)
                scoreString = scoreString + ",";
            scoreString = scoreString + scoreList[i].ToString();

        }

        PlayerPrefs.SetString(PLAYER_PREFS_LEVEL_SCORE_LIST, scoreString);
    }

    /// <summary>
    /// Gets the stars.
    /// </summary>
    /// <returns>The score.</returns>
    /// <param name="levelNumber">Star number.</param>
    public int GetStars(int levelNumber)
    {
		// Same 1-based rule as GetScore; -1 means no stars are recorded.
		if( levelNumber > this.starsList.Count ) {
			return -1;
		}
		return this.starsList[levelNumber - 1];
    }

    /// <summary>
    /// Sets the star.
    /// </summary>
    /// <param name="levelNumber">Star number.</param>
    /// <param name="stars">Star.</param>
    public void SetStars(int levelNumber, int stars)
    {
        if(levelNumber == this.starsList.Count + 1)
        {
            this.starsList.Add(stars);
        }
        else if(levelNumber <= this.starsList.Count)
        {
            this.starsList[levelNumber-1] = stars; //High stars is exist
        }
        else if(levelNumber > this.starsList.Count)
        {
            // Skipped levels are filled with 1 star, matching the score padding.
            while(this.starsList.Count < levelNumber - 1)
            {
                this.starsList.Add(1);
            }
            this.starsList.Add(stars);
        }
        
        //Save points
        string starString = "";
        for (int i = 0; i < this.starsList.Count; i++)
        {
            if (i > 0)
                starString = starString + ",";
            starString = starString + starsList[i].ToString();

        }

        PlayerPrefs.SetString(PLAYER_PREFS_LEVEL_STARS_LIST, starString);
    }

    /// <summary>
    /// Gets the score list.
    /// </summary>
    /// <returns>The score.</returns>
    /// <param name="levelNumber">Level number.</param>
    public List<int> GetScoreList()
    {
        // Returns the live list, so changes made by callers are not persisted until the next
        // SetScore.
        return this.scoreList;
    }

    /// <summary>
    /// Gets the stars list.
    /// </summary>
    /// <returns>The stars.</returns>
    /// <param name="levelNumber">Star number.</param>
    public List<int> GetStarsList()
    {
            return this.starsList;
    }

    /// <summary>
    /// Adds to difficulty level list.
    /// </summary>
    /// <param name="levelNumber">Level number.</param>
    /// <param name="difficulty">Difficulty.</param>
    public void AddToDifficultyLevelList(int levelNumber, int difficulty)
    {
        // The first difficulty recorded for a level wins; later calls are ignored.
        if (!this.levelDifficulties.ContainsKey(levelNumber))
        {
            this.levelDifficulties.Add(levelNumber, difficulty);
        }
    }

    /// <summary>
    /// Gets the level difficulty.
    /// </summary>
    /// <returns>The level difficulty.</returns>
    /// <param name="levelNumber">Level number.</param>
    public int GetLevelDifficulty(int levelNumber)
    {
        // 0 is returned for levels with no recorded difficulty.
        int difficulty = 00;

        if (this.levelDifficulties.ContainsKey(levelNumber))
        {
            difficulty = this.levelDifficulties[levelNumber];
        }

        return difficulty;
    }

    /// <summary>
    /// Determines whether the specified levelNumber level is locked or not.
    /// </summary>
    /// <returns><c>true</c> if the specified levelNumber level is locked; otherwise, <c>false</c>.</returns>
    /// <param name="levelNumber">Level number.</param>
    public bool IsLevelLocked(int levelNumber)
    {
        // The level just after the last scored one is playable. For example, with 3 scores, level
        // 4 is open and level 5 is locked.
        return (levelNumber > (this.scoreList.Count + 1));
    }

    /// <summary>
    /// Determines whether the specified bosterName is added or not.
    /// </summary>
    /// <returns><c>true</c> if the specified bosterName is added; otherwise, <c>false</c>.</returns>
    public bool IsBoostersAdded(string bosterName)
    {
        if (PlayerPrefs.GetInt("BoosterAdded_" + bosterName, 0) != 1)
        {
            return false;
        }

        return true;
    }

    public void SetBoostersAdded(string bosterName)
    {
        PlayerPrefs.SetInt("BoosterAdded_" + bosterName, 1);
    }

    /// <summary>
    /// Determines whether the specified levelNumber level is viewed or not.
    /// </summary>
    /// <returns><c>true</c> if the specified levelNumber level is locked; otherwise, <c>false</c>.</returns>
    /// <param name="levelNumber">Level number.</param>
    public bool IsTutorialViewed(int levelNumber)
    {
        if (PlayerPrefs.GetInt("TutorialViewed_" + levelNumber.ToString(), 0) != 1)
        {
            return false;
        }

        return true;
    }

    public void SetTutorialViewed(int levelNumber)
    {
        PlayerPrefs.SetInt("TutorialViewed_" + levelNumber.ToString(), 1);
    }

    public bool RoomRewardIsClaimed(string roomName)
    {
        return (PlayerPrefs.GetInt("RoomRewardClaimed_" + roomName, 0) == 1);
    }

    public void SetRoomRewardClaimed(string roomName, bool value = true)
    {
		PlayerPrefs.SetInt("RoomRewardClaimed_" + roomName, value ? 1 : 0); 
    }

    /// <summary>
    /// Removes all player data.
    /// </summary>
    public void RemoveAllPlayerData()
    {
        // Clears every key, including the AB group and the timestamps; the in-memory fields keep
        // their values until reload.
        PlayerPrefs.DeleteAll();
    }


    
    

	public void RefreshLife(bool tickTimer = true)
	{
		// With no saved timestamp the player is treated as new and given a full 5 lives.
		if (PlayerPrefs.HasKey (PLAYER_PREFS_LIFE_INCREASED)) {
			_life = PlayerPrefs.GetInt (PLAYER_PREFS_LIFE);
			_lifeIncreased = DateTime.FromBinary (Convert.ToInt64 (PlayerPrefs.GetString(PLAYER_PREFS_LIFE_INCREASED)));

			if (_life < HDConst.LIFE_MAXIMUM) {
				double sl = (DateTime.Now - _lifeIncreased).TotalSeconds;
				// For example, 4000 s elapsed gives 2 whole periods and leaves 400 s toward the
				// next life.
				int periodCount = (int)(sl / LIFE_PERIOD_SECONDS);//How many complete life period
				double aSecond = sl - (periodCount * LIFE_PERIOD_SECONDS);//Left seconds
				if (aSecond < 0)
					aSecond = 0;
				_life = _life + periodCount;
				Lives = Mathf.Min (_life, HDConst.LIFE_MAXIMUM);
				if (Lives < HDConst.LIFE_MAXIMUM) {
					// The first assignment updates _lifeIncreased, so the next line backdates from
					// now by the leftover seconds.
					LifeIncreased = DateTime.Now;
					LifeIncreased = _lifeIncreased.AddSeconds (-aSecond);//Ticking from setted time
				}
			}
		} else {
			Lives = HDConst.LIFE_MAXIMUM;
		}
		
		if(tickTimer)
			this.playerLifeTimer.Tick(Lives, LifeIncreased); //Restart timer
	}

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if(theChangedSubject == this.playerLifeTimer)
		{
			this.playerLifeTimer.GetState();
		}
	}

    //Life Booster
    public void Increaselife()
    {
        int liveInterval = 1;
        double aSecond = 0;

        // Below the cap, the lives gained equal the whole periods elapsed, not 1. This can be 0 if
        // called early.
        if (this.Lives + liveInterval < HDConst.LIFE_MAXIMUM)
        {
            double timeDelta = (DateTime.Now - _lifeIncreased).TotalSeconds;
            liveInterval = (int)(timeDelta / LIFE_PERIOD_SECONDS);
            aSecond = timeDelta - (liveInterval * LIFE_PERIOD_SECONDS);
            if (aSecond < 0)
                aSecond = 0;
        }
        
        AddLife(liveInterval, aSecond);
    }

    // Player lost a level, remove one life.
    public void DecreaseLife()
    {
    	if(this.Lives > 0)
            Lives = Lives - 1;

        //Start the count down if life below 5
        if(Lives == 4)
           LifeIncreased = DateTime.Now;
        
        // remove == tick
        this.playerLifeTimer.Tick(Lives, LifeIncreased);

    }

    //Called after shoping
    public void AddLife(int lifeAmount, double additionalSecond)
    {
        Lives = Lives + lifeAmount;

        // The count is capped at 5, whatever the purchase size.
        if (Lives > HDConst.LIFE_MAXIMUM)
        {
            Lives = HDConst.LIFE_MAXIMUM;
        }

        this.playerLife.SetCount(Lives);

        if (Lives < HDConst.LIFE_MAXIMUM)
        {
            LifeIncreased = DateTime.Now;
            // Backdating keeps the partial progress already earned toward the next life.
            LifeIncreased = _lifeIncreased.AddSeconds(-additionalSecond);
        }

        this.playerLifeTimer.Tick(Lives, LifeIncreased);
    }

    public void SetResetPlayerAsLevelsTester()
	{
	}

    public string GetTestGroup()
    {
		if (string.IsNullOrEmpty (testGroup)) {
			if (PlayerPrefs.HasKey ("ABTestGroup")) {
				testGroup = PlayerPrefs.GetString ("ABTestGroup");
			} else {
				testGroup = "R";//Normal Group
				// Each new install has a 50% chance of joining the tester group; the choice is
				// stored so it stays fixed.
				if (UnityEngine.Random.Range (0, 2) == 1) {
					testGroup = LEVELS_TESTER_TAG;//Tester Group
				}
				PlayerPrefs.SetString ("ABTestGroup", testGroup);
			}
		}
		return testGroup;
    }

    public bool isPlayerLevelTester()
    {
        return (GetTestGroup() == LEVELS_TESTER_TAG);
    }

    public bool LevelRewardIsClaimed(int levelNumber)
    {
        return (PlayerPrefs.GetInt("LevelRewardClaimed_" + levelNumber.ToString(), 0) == 1);
    }

    public void SetLevelRewardClaimed(int levelNumber)
    {
        PlayerPrefs.SetInt("LevelRewardClaimed_" + levelNumber.ToString(), 1);
    }
	
    public string GetStatsUIDView()
    {
        return statsManager.getUIDView();
    }

    public void SetLastCompleteRoom(int value)
    {
		// The value only ever increases and is capped at room 11.
		if (GetLastCompleteRoom() < value && value <= 11)
        PlayerPrefs.SetInt(LAST_COMPLETE_ROOM, value);
    }

    public int GetLastCompleteRoom()
    {
        return PlayerPrefs.GetInt(LAST_COMPLETE_ROOM, -1);
    }

    public void SetBuildVersionUp(int value)
    {
        PlayerPrefs.SetInt(BUILD_VERSION_UP, value);
    }

    public int GetBuildVersionUp()
    {
        return PlayerPrefs.GetInt(BUILD_VERSION_UP, -1);
    }

    // Story Progress until now. 
    public static int GetSPStatus()
    {
        return PlayerPrefs.GetInt("SPStatus", -1);
    }

    public static void SetSPStatus(int val)
    {
        PlayerPrefs.SetInt("SPStatus", val);
    }

    public bool isBonusRoomStarted()
    {
        // The first call records the flag and returns false; every later call returns true.
        if (PlayerPrefs.GetInt("isBonusRoomStarted", -1) == -1)
        {
            PlayerPrefs.SetInt("isBonusRoomStarted", 1);
            return false;
        }
        return true;
    }
}
