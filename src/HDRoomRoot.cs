/*
 * Runs the room scene. It loads the current or bonus room prefab, restores the player's purchased
 * stuff and variants from PlayerPrefs, and drives purchase enabling, the progress bar, star stuff,
 * tutorials, rewards, infinite life and the currency labels. Startup is ordered: Awake builds the
 * context and migrates old saves, Start waits for remote config, and then Restart loads the room.
 * LoadRoom leads to InstantiateRoom, which calls OpenPlayerStuff, which calls SetPurchaseEnabled
 * and ValidateCurrentRoom. Shared state such as currRoom, roomStuffViewList, PurchasedStuffCount,
 * currentMode and safeStuffVariant ties clicks, the stuff browser and completion checks together.
 * Static helpers read and write per-room state through string-keyed PlayerPrefs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

using strange.extensions.context.api;
using strange.extensions.context.impl;

public sealed partial class HDRoomRoot : ContextView, ObserverInterface {
	/// <summary>
	/// Set by the first instance to run Awake; a later instance does not replace it.
	/// </summary>
	public static HDRoomRoot instance { get; private set; }

	/// <summary>
	/// Null until the first mode is set, so ModeIs returns false for every mode before that.
	/// </summary>
	private Mode?                                       currentMode;

	public const string SCENE = "room";
	public const int PROGRESS_BAR_TUTORIAL_STUFF_AFTER = 9;
	private const string ROOM_PREFAB_FORMAT = "room-{0}";
	private const string PLAYER_ROOM_SAVE_FILENAME = "playerroom.save";
	private const string ROOM_STATE_PREF              = "room-state-";
	/// <summary>
	/// Formatted with room name then stuff name; room "3" and stuff "Sofa" give the key
	/// "room-3-item-Sofa-variant".
	/// </summary>
	private const string ROOM_STUFF_VARIANT_PREF      = "room-{0}-item-{1}-variant";
	private const string ROOM_PURCHASED_STUFF_COUNT   = "room-purchased-items-count-";
	/// <summary>
	/// Stored variant meaning "not purchased"; SetPlayerStuffVariant deletes the key for it, and
	/// GetPlayerStuffVariant returns it when no key exists.
	/// </summary>
	public static int NO_VARIANT = -1;

	[SerializeField] private InputField                 levelInput;
	[SerializeField] private GameObject[]               autoDeactivatingGameObjects;
	[SerializeField] private AudioSource                bgmRoom;
	private RoomInventory                               currRoom;
	private GameObject                                  roomInstance;
	[SerializeField] private HDStuffPriceLabel          stuffPriceLabel;
	[SerializeField] private HDStuffBrowser             stuffBrowser;
	[SerializeField] private LayerMask                  nonCapturableLayerMask;
	[SerializeField] private HDStuffSetToggleView       stuffSetToggle;
    [SerializeField] private HDRoomStuffTutorial        stuffTutorial;
	[SerializeField] private HDRoomBonusStuffTutorial   bonusStuffTutorial;
	[SerializeField] private GameObject                 levelPlayButton;
	[SerializeField] private GameObject                 roomListButton;
	[SerializeField] private TextMeshProUGUI            levelText;
	[SerializeField] private HDLevelPlayHint            levelPlayHint;
	[SerializeField] private HDStuffSelectionSecond     stuffSelectionSecond;
	[SerializeField] private GameObject                 mapOpenButton;
	[SerializeField] private HDCoinsFlySimple           coinsFlySimple;
	[SerializeField] private HDCoinsFlySimple           beansFlySimple;
	[SerializeField] private HDLevelGiftBox             levelGiftBox;

	[SerializeField] private HDRadialProgressBar        progressBar;
	[SerializeField] private HDProgressStarFlight       progressStarFlight;
	[SerializeField] private GameObject                 debugPanelParent;
	[SerializeField] private GameObject                 mainDebugPanelParent;
	[SerializeField] private TextMeshProUGUI            debugPanel;
	[SerializeField] private List<GameObject>           showHideObjects;
	[SerializeField] private GameObject                 debugVersion;
	[SerializeField] private TextMeshProUGUI            debugLevelsTester;
	[SerializeField] private TextMeshProUGUI            debugVersionTxt;
	[SerializeField] private HDSpetialOffer             spetialOffer;
	/// <summary>
	/// True while the star marker on the progress bar is still pending; CheckForStarStuff clears it
	/// once the flight plays, and SetPurchaseEnabled only touches the star view after that.
	/// </summary>
	private bool                                        starIsInProgress = true;
	/// <summary>
	/// Makes the first enabling pass animate the selectors; SetPurchaseEnabled clears it, so the
	/// highlight runs once per instance.
	/// </summary>
	private bool                                        highlightStuffSelectors = true;
	private HDRoomStuffView                             starStuffView;
	private List<HDRoomStuffView>                       roomStuffViewList;
	/// <summary>
	/// Caches sibling paths per collider transform for FixedUpdate's front-most hit test.
	/// </summary>
	private Dictionary<Transform, string>               siblingPathByTransformMap = new Dictionary<Transform, string>(10);
	private Camera                                      mainCamera;
	private Canvas                                      mainCanvas;
	private AudioSFX                                    clickSFX;
	private LevelGift                                   levelGift;
	/// <summary>
	/// Number of purchased regular stuff views in the current room; the star stuff is not counted.
	/// It is reset and recounted by OpenPlayerStuff.
	/// </summary>
	private int                                         PurchasedStuffCount = 0;
	private bool                                        currentRoomIsComplete = false;

	[SerializeField] private InputField   BonusRoomNumber_DEBUG;
	[SerializeField] private InputField   BonusRoomActivated_DEBUG;
	[SerializeField] private InputField   BonusRoomExpired_DEBUG;
	[SerializeField] private ToggleGroup  BonusRoomConfigToggle_DEBUG;
	[SerializeField] private GameObject   AssetBundlesPanel_DEBUG;
	[SerializeField] private ToggleGroup  AssetBundlesPanel_ModeToggle_DEBUG;

	/// <summary>
	/// Guards LoadRoom against starting a second load while an asynchronous asset bundle load is
	/// pending.
	/// </summary>
	private bool						  roomIsLoading;
	private HDRoomStuffView               currentStuffView;
	/// <summary>
	/// Variant the browsed stuff had when the browser opened; closing the browser without accepting
	/// restores it.
	/// </summary>
	private int?                          safeStuffVariant;

	[SerializeField] private TextMeshProUGUI coinsAmountText;
	/// <summary>
	/// Last value shown by the coin label tween, used as the start of the next tween.
	/// </summary>
	private int                              coinsAmount;

	[SerializeField] private TextMeshProUGUI gemsAmountText;

	[SerializeField] private GameObject      Lives;
	[SerializeField] private TextMeshProUGUI livesAmountText;

	[SerializeField] private TextMeshProUGUI couponsAmountText;
	private int                              couponsAmount;

	[SerializeField] private GameObject           InfiniteLife;
	[SerializeField] private TextMeshProUGUI      InfiniteLifeTimer;
	/// <summary>
	/// Chooses between the InfiniteLife timer and the Lives counter; ShowUI and the activate and
	/// disable methods keep the two mutually exclusive.
	/// </summary>
	private bool                                  lifeIsInfinite        = false;
	private Coroutine                             infiniteLifeTickingCoroutine;
	private HDInfiniteLifePopup                   infiniteLifePopup;

	[Inject]
	public Player player { get; set; }

	[Inject]
	public NextActionCommand nextActionCommand { get; set;}

	[Inject]
	public StatsManager statsManager { get; set; }

	[Inject]
	public PopupCommand popup { get; set; }

	[Inject]
	public PlayerGems playerGems { get; set; }

	[Inject]
	public PlayerLife playerLife { get; set; }

	public HDRoomRoot()
	{
		// Capacity only; the list is refilled on every OpenPlayerStuff.
		roomStuffViewList = new List<HDRoomStuffView>(15);

		// The box is considered from level 11, and the reward is tied to level 25; CheckLevelGift
		// and ClaimLevelReward use these numbers.
		levelGift.noticeLevel	= 11;
		levelGift.targetLevel	= 25;
		levelGift.reward		= new Reward { gemAmount = 25, preboosterAmount = 2, hammerAmount = 2, brushAmount = 2 };
	}

	public static void LoadScene() {
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE);
	}

	private void Awake() {
		name = "VEDIOREWARD";
		if (instance == null)
			instance = this;

		InitializeDOTween();

		// Injected members such as statsManager are used only after this context is created.
		context = new RoomContext (this);

		statsManager.logLogin();
		mainCamera = Camera.main;
		GameObject mainCanvasObj = GameObject.FindGameObjectWithTag("MainCanvas");
		if (mainCanvasObj != null) {
			mainCanvas = mainCanvasObj.GetComponent<Canvas>();
		}
		// Migration runs before the last-complete-room upgrade, because that upgrade reads the
		// room states and stuff variants this step writes into PlayerPrefs.
		UpgradePlayerStuffPrefs();
		Upgrade_MaxUnlockedRoom_to_LastCompleteRoom();

		if (stuffSetToggle != null) {
			stuffSetToggle.OnToggle(OnStuffSetToggle);
		}

        // initially enable level play button if stuff tutorial is inactive
        Action<int> onStep = delegate(int step) {
            // The level play button stays hidden until the tutorial reaches step 4.
            levelPlayButton.SetActive(step >= 4);
        };
        stuffTutorial.OnStep(onStep);

		bonusStuffTutorial.OnStep(OnBonusStuffTutorialStep);

        clickSFX = AudioSFX.Find(SFX.Type.BUTTON_CLICKED);

		levelGiftBox.SelLevelGift(levelGift);
		OnLevelChanged();

		// Asset bundles
		HDAssetBundlesMaster.Create();
		HDAssetBundlesMaster.OnError.AddListener(OnDownloadError);
	}

	private void OnLevelChanged() {
		// The room list is offered only after level 1 has been played past.
		roomListButton.SetActive(player.LastPlayedLevelNumber > 1);
		levelText.SetText(player.LastPlayedLevelNumber.ToString());
	}

	public void CheckAndShowSP() {
		// Does nothing when no special offer view is assigned.
		spetialOffer?.CheckSPAvailable(player.LastPlayedLevelNumber);
	}

	public void ShowSPPopup() {
		popup.Open(PopupType.SP_ONE_POPUP, null);
	}

	private IEnumerator Start() {

		// Remote config is fetched only after initialization reports done, and the room is not
		// restarted until the fetch callback fires.
		HDFirebase.Initialize(player);

		// Wait for remote configs to update
		yield return new WaitUntil(() => HDFirebase.IsInitialized());

		bool remoteConfigFetchCompleted = false;
		HDFirebase.Instance.FetchRemoteConfigAsync(() => { remoteConfigFetchCompleted = true; });
		yield return new WaitUntil(() => remoteConfigFetchCompleted);

        // enables all the auto-deactivating game objects
		SetAutoDeactivatingGameObjectsActive();

		// background music
		bgmRoom.volume = 0f;
		bgmRoom.Play();
		// Fades the music from silence to 0.8 volume over 0.8 seconds.
		DOTween.To(() => bgmRoom.volume, x => bgmRoom.volume = x, 0.8f, 0.8f);

		// allow some time for new room to render before checking next actions
		StartCoroutine(CallNextActionCommandAfterAFrame());

		// Gem and life changes reach ObserverInterface.Update from here on; OnDestroy detaches
		// both.
		playerLife.Attach(this);
		playerGems.Attach(this);

		Restart();
	}

	public void Restart() {

		// Shows the loading view, refreshes level, offers, infinite life, the level gift and the
		// bonus room, then loads either the bonus room or the regular room. It also sets the
		// tutorial step, switches to general mode and may ask for an update.
		LoadingView.SetVisible(true);

		OnLevelChanged();

		CheckAndShowSP();

		CheckInfiniteLife();

		CheckLevelGift();

		CheckForBonusRoom();

		// Verify if bonus room
		if (HDBonusRoom.Instance.Enter(HDBonusRoom.GetEntered())) {

			// Bonus room
			// ... loading sequence inside

		} else {

			// Forced so the current room reloads even when it has the same name as the one already
			// shown.
			LoadRoom(player.CurrentRoomNumber, true);
		}

		// If tutorial is active in current playing room
		if (stuffTutorial.GetActive()) {

			// Verify if its the tutorial time to end
			var step = HDRoomStuffTutorial.Step.SHOW_PRICE;
			foreach (var roomStuffView in roomStuffViewList) {
				if (roomStuffView.name == "Sofa" && roomStuffView.GetPurchased()) {
					step = HDRoomStuffTutorial.Step.PLAY_LEVEL;
					break;
				}
			}
			stuffTutorial.SetStep(step);
		}

		SetMode(Mode.GENERAL);

        showUpdatePopup();
	}

    private void showUpdatePopup()
    {
        // Only for players past level 14. A stored build value above zero triggers a config fetch
        // that opens the update popup when the platform's remote build number is above 1.
        // Otherwise the stored value is set to 1, so the check runs from the next restart on.
        if (player.LastPlayedLevelNumber > 14)
        {
            int buildVersion = player.GetBuildVersionUp();
            if (buildVersion > 0)
            {
				HDFirebase.Instance.FetchRemoteConfigAsync(() => {
					// Every platform other than iPhone uses the same key as Android.
					string pPlatform = "gplay";
					if (Application.platform == UnityEngine.RuntimePlatform.Android)
					{
						pPlatform = "gplay";
					}
					else if (Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
					{
						pPlatform = "ios";
					}
					
					if (HDFirebase.Instance.GetVersionBuild(pPlatform) > 1) {
						popup.Open(PopupType.UPDATE_POPUP);
					}
				});
            }
            else
            {
                player.SetBuildVersionUp(1);
            }
        }
    }

	override protected void OnDestroy() {
		playerGems.Detach(this);
		playerLife.Detach(this);
		HDAssetBundlesMaster.OnError.RemoveListener(OnDownloadError);
		base.OnDestroy();
	}

	/// <summary>
	/// Skips null entries, so gaps in the serialized array are tolerated.
	/// </summary>
	private void SetAutoDeactivatingGameObjectsActive(bool value = true) {
		for (int i = 0; i < autoDeactivatingGameObjects.Length; i++) {
			GameObject obj = autoDeactivatingGameObjects[i];
			if (obj != null && obj.transform != null) {
				obj.SetActive(value);
			}
		}
	}

    private IEnumerator CallNextActionCommandAfterAFrame() {
        // Gives the new room a frame to render before next actions run.
        yield return null; // wait a frame
        nextActionCommand.Execute();
    }

	// pre-caches tweens, memory allocs and timings instead of doing them in real-time
	private void InitializeDOTween() {
		var logBehaviour = LogBehaviour.ErrorsOnly;
		DOTween.Init(recycleAllByDefault:true, useSafeMode:true, logBehaviour:logBehaviour);
		DOTween.SetTweensCapacity(tweenersCapacity:512, sequencesCapacity:256);
		DOTween.ClearCachedTweens();
		// The sequences and zero-length moves are created only to fill DOTween's recycle pools to
		// the capacities set above.
		for (int i = 0; i < 100; i++) {
			Sequence seq = DOTween.Sequence();
		}
		for (int i = 0; i < 256; i++) {
			Vector3 pos = this.transform.position;
			this.transform.DOMove(pos, 0f);
		}
	}

	////////////////////////////////////////////////
	//
	//  P L A Y E R   S T U F F
	//
	////////////////////////////////////////////////

	private void OpenPlayerStuff() {

		// Rebuilds the view list from the room inventory. It applies stored variants, marks extra
		// stuff purchased for rooms already completed or with a stored purchase count, and places
		// the star marker. Afterwards it refreshes progress, completion, purchase enabling and the
		// currency labels.
		roomStuffViewList.Clear();
		PurchasedStuffCount = 0;

		// Locate room stuff views
		var array = (gameObject != null) ? gameObject.GetComponentsInChildren<HDRoomStuffView>() : null;

		if (gameObject != null && currRoom != null && currRoom.stuffList != null) {

			// Load player stuff variants and populate global list for quick access
			foreach (var roomStuff in currRoom.stuffList) {

				var roomStuffView = FindRoomStuffView(roomStuff.name, array);
				if (roomStuffView != null) {

					int roomStuffVariant = GetPlayerStuffVariant(currRoom.name, roomStuff.name);

					roomStuffView.Initialize(roomStuff, roomStuffVariant, true);

					PurchasedStuffCount += roomStuffView.GetPurchased() ? 1 : 0;
					roomStuffViewList.Add(roomStuffView);
				}
			}

			if (!currRoom.isBonus) {
				// Extend purchased stuff to preceding rooms
				int numPrecedingStuff = (currRoom.GetRoomNumber() <= player.GetLastCompleteRoom() ? currRoom.stuffList.Count : GetPlayerStuffCount(currRoom.name)) - PurchasedStuffCount;
				if (numPrecedingStuff > 0) {
					foreach (HDRoomStuffView roomStuffView in roomStuffViewList) {
						if (!roomStuffView.GetPurchased()) {
							roomStuffView.SetVariantActive(0, true);
							roomStuffView.SetPurchased(true);
							SetPlayerStuffVariant(currRoom.name, roomStuffView);
							PurchasedStuffCount++;
							if (--numPrecedingStuff <= 0) {
								break;
							}
						}
					}
				}
			}

			// set completion percentage for star stuff
			float starStuffPercentage = 0;

			// Setup star stuff
			if (currRoom.starStuff.purchaseOrder > 0) {

				starStuffView = FindRoomStuffView(currRoom.starStuff.name, array);
				if (starStuffView != null) {

					int roomStuffVariant = GetPlayerStuffVariant(currRoom.name, currRoom.starStuff.name);

					starStuffView.Initialize(currRoom.starStuff, roomStuffVariant, false);

					// Star stuff whose purchaseOrder is 0 or lower is not set up. Example:
					// purchaseOrder 4 with 10 stuff and at most 4 purchased places the star at 0.4
					// on the bar; once more are purchased, the position stays 0.
					if (!starStuffView.GetPurchased() && PurchasedStuffCount <= currRoom.starStuff.purchaseOrder) {
						starStuffPercentage = (float)currRoom.starStuff.purchaseOrder / (float)currRoom.stuffList.Count;
					}
				}
			}

			progressBar.SetProfile(currRoom.clientAvatar);
			progressBar.SetStarPosition(starStuffPercentage);
			// A zero percentage means the star is not pending, which lets SetPurchaseEnabled
			// handle the star view directly.
			starIsInProgress = starStuffPercentage > 0;
		}

		showSecondStuffTutorial(PurchasedStuffCount);
		UpdateRoomProgress();

        ValidateCurrentRoom();
		SetPurchaseEnabled(true);
		UpdatePlayerAssets();
	}


	private void showSecondStuffTutorial(int itemCount) {
		// Only when exactly one item is bought in room 1 and the last played level is 2.
		if (currRoom.GetRoomNumber() == 1 && itemCount == 1 && player.LastPlayedLevelNumber == 2) {
			stuffSelectionSecond.Show();
		}
	}

	private void UpdatePlayerAssets() {
		SetCoinsAmount(player.Coins);
		SetGemsAmount(player.Gems);
		SetLivesAmount(player.Lives);
		SetCouponsAmount(player.BeanAmount);
	}

    private static int GetPlayerStuffVariant(string roomName, string stuffName) {

		// Names are trimmed here and in the setter, so padded names map to the same key.
		string tempRoomName = roomName?.Trim();
		string tempStuffName = stuffName?.Trim();

		int variant = PlayerPrefs.GetInt(GetStuffPlayerPrefsKey(in tempRoomName, in tempStuffName), NO_VARIANT);

		// fall back to legacy stuff keys
		if (variant == NO_VARIANT && tempStuffName == "Refrigerator" && tempRoomName == "5") {
			string tempStuffName2 = "Refridgerator";
			variant = PlayerPrefs.GetInt(GetStuffPlayerPrefsKey(in tempRoomName, in tempStuffName2), NO_VARIANT);
		}
		else if (variant == NO_VARIANT && tempStuffName == "Mantle" && tempRoomName == "4") {
			string tempStuffName2 = "Manlte";
			variant = PlayerPrefs.GetInt(GetStuffPlayerPrefsKey(in tempRoomName, in tempStuffName2), NO_VARIANT);
		}
		else if (variant == NO_VARIANT && tempStuffName == "Basket" && tempRoomName == "3") {
			string tempStuffName2 = "Misc";
			variant = PlayerPrefs.GetInt(GetStuffPlayerPrefsKey(in tempRoomName, in tempStuffName2), NO_VARIANT);
		}

        return variant;
	}

	/// <summary>
	/// Enables or disables purchasing for up to currRoom.maxPurchases views, in list order. A view
	/// whose dependent stuff is not yet purchased is skipped, and only views whose own
	/// SetPurchaseEnabled returns true count toward the limit.
	/// </summary>
	private void SetPurchaseEnabled(bool value = true) {

		if (currRoom == null) {
			return;
		}

		Sequence seq = null;
		if (highlightStuffSelectors && value) {
			seq = DOTween.Sequence();
			highlightStuffSelectors = false;
			// The highlights are appended after a 0.3 second lead-in so they play one after
			// another.
			seq.PrependInterval(0.3f);
		}

		int maxEnabled = currRoom.maxPurchases;

		// Tutorial
		if (1 == player.CurrentRoomNumber && stuffTutorial.GetActive()) {
			// Tutorial
			maxEnabled = (PurchasedStuffCount == 0 ? 1 : 0);
		}

		int numEnabled = 0;
		foreach (var roomStuffView in roomStuffViewList) {

			if (numEnabled >= maxEnabled) {
				break;
			}

			// Check if it depends on another stuff purchase
			HDRoomStuffView dependentStuffView = null;
			// Dependencies are looked up only when enabling; when disabling, every view is
			// processed until the count is reached.
			if (value) {						
				string dependentStuffName = roomStuffView.GetDependentStuffName();
				if (!string.IsNullOrEmpty(dependentStuffName)) {					
					foreach (HDRoomStuffView otherView in roomStuffViewList) {
						if (dependentStuffName == otherView.GetName()) {
							dependentStuffView = otherView;
							break;
						}
					}
				}
			}

			// Purchase enable item
			if (dependentStuffView == null || dependentStuffView.GetPurchased()) {
				if (roomStuffView.SetPurchaseEnabled(value)) {
					numEnabled++;
					if (seq != null) {
						Tweener highlight = roomStuffView.HighlightSelector();
						if (highlight != null) {
							seq.Append(highlight);
						}
					}
				}
			}
		}

		if (starStuffView != null && !progressStarFlight.IsPlaying() && !starIsInProgress) {
			// The star view becomes purchasable only after more regular items than its
			// purchaseOrder are bought; with purchaseOrder 4 that means from 5 purchases.
			starStuffView.SetPurchaseEnabled(value && !starStuffView.GetPurchased() && PurchasedStuffCount > currRoom.starStuff.purchaseOrder);
			if (seq != null) {
				Tweener highlight = starStuffView.HighlightSelector();
				if (highlight != null) {
					seq.Append(highlight);
				}
			}
		}
	}

	/// <summary>
	/// Returns the first non-null view whose GetName matches, or null for a null or empty array.
	/// </summary>
	private HDRoomStuffView FindRoomStuffView(string stuffName, HDRoomStuffView[] array) {
		HDRoomStuffView roomStuffView = null;

		if (array != null && array.Length > 0) {
			foreach (var view in array) {
				if (view != null && view.GetName() == stuffName) {
					roomStuffView = view;
					break;
				}
			}
		}

		return roomStuffView;
	}

	public void AcceptStuffChanges(HDRoomStuffView roomStuffView) {

		if (roomStuffView != null && roomStuffView.GetPurchased()) {
			// Clearing the saved variant keeps a later browser close from reverting the accepted
			// choice.
			safeStuffVariant = null;

			SetPlayerStuffVariant(currRoom.name, roomStuffView);

            stuffTutorial.PassStep(HDRoomStuffTutorial.Step.ACCEPT_STUFF_VARIANT);
            statsManager.logConversion(StatsManager.StatsConversions.TUTORIAL_ACCEPT_STUFF_VARIANT);

			SetMode(Mode.GENERAL);

			// When the rate prompt hasn't been shown, a GDPR rule can mark it shown without
			// opening it.
			if(!player.HasRateUsShowed){
				if(GDPRUtils.IsNORateUse()){
					player.RateUsShowed();
				}else{
					CheckRateUsNeedToShow(roomStuffView);
				}
			}
			UpdateBonusStuffTutorial();
		}
	}

	private void updateDataTest(HDRoomStuffView roomStuffView) {
		if(roomStuffView.name== "Flower Box" && player.CurrentRoomNumber == 1){
			int i = roomStuffView.GetVariant();
			statsManager.logABParam(++i,1);
		}
	}

	private void CheckRateUsNeedToShow(HDRoomStuffView roomStuffView) {
		// The && binds first, so the popup opens for the Sofa in room 2, or for any stuff once the
		// current room number is above 2.
		if(roomStuffView.name== "Sofa" && player.CurrentRoomNumber == 2 || player.CurrentRoomNumber > 2){
			popup.Open(PopupType.RATE_US);
			player.RateUsShowed();
		}
	}



	/// <summary>
	/// Renders the main camera into a temporary render texture the size of the canvas pixel rect
	/// and copies it into an RGB24 texture. The render texture is destroyed here, and the returned
	/// texture belongs to the caller. Returns null when the camera or canvas is missing.
	/// </summary>
	private Texture2D SnapshotRoom() {
		Texture2D tex = null;

		if (mainCamera != null && mainCanvas != null) {
			RenderTexture renderTex = new RenderTexture((int)mainCanvas.pixelRect.width, (int)mainCanvas.pixelRect.height, 24);
			mainCamera.targetTexture = renderTex;
			mainCamera.Render();

			RenderTexture.active = renderTex;
			tex = new Texture2D((int)mainCanvas.pixelRect.width, (int)mainCanvas.pixelRect.height, TextureFormat.RGB24, false);
			tex.ReadPixels(mainCanvas.pixelRect, 0,0);
			tex.Apply();

			RenderTexture.active = null;
			mainCamera.targetTexture = null;
			Destroy(renderTex);
		}

		return tex;
	}

	private IEnumerator CoroutineLevelPlay(int levelNumber) {

		// Waits for end of frame; LevelNumber is set and the detail popup opens only when the
		// level config loads.
		yield return new WaitForEndOfFrame();

		if (HDGlobal.LevelConfig.Load(levelNumber, player.GetTestGroup())) {
			player.LevelNumber = levelNumber;

			popup.Open(PopupType.LEVEL_DETAIL);
		}
	}

	public void HideUI() {
		foreach(var obj in showHideObjects){
			obj.SetActive(false);
		}
		// Hides every listed object and lets the bonus room hide its own UI.
		HDBonusRoom.Instance.OnHideUI();
	}

	public void ShowUI() {
		foreach(var obj in showHideObjects){
			obj.SetActive(true);
		}
		// Restores the lives area according to lifeIsInfinite rather than leaving both indicators
		// on.
		InfiniteLife.SetActive(lifeIsInfinite);
		Lives.SetActive(!lifeIsInfinite);
		HDBonusRoom.Instance.OnShowUI();
	}

	public void ShowRoomList() {
		SetMode(Mode.GENERAL);
		HideUI();
		popup.Open(PopupType.ROOM_LIST);

		// Calls a static method on an Android Java class after the room list opens.
		AndroidJavaObject obj = new AndroidJavaClass("com.lin.sdk.ad.AdManager");
		obj.CallStatic("ShowInsert");
	}

    public void OnLevelPlayClick() {

		AndroidJavaObject obj = new AndroidJavaClass("com.lin.sdk.ad.AdManager");
		obj.CallStatic("ShowBanner");

		SetMode(Mode.GENERAL);

		int playLevelNumber = player.LastPlayedLevelNumber;
		int selectedLevelNumber = 0;
		// A positive integer typed into the debug level input overrides the last played level.
		if (levelInput != null && int.TryParse(levelInput.text, out selectedLevelNumber) && selectedLevelNumber > 0) {
			playLevelNumber = selectedLevelNumber;
		}

		// Level 603 opens the coming-soon popup instead of starting a level.
		if (playLevelNumber == 603) {
			popup.Open(PopupType.HD_MAP_ROOM_COMING_SOON);
			return;
		}

        stuffTutorial.PassStep(HDRoomStuffTutorial.Step.PLAY_LEVEL);
		// Tutorial conversions are logged for level 1 and level 2 only.
		if (playLevelNumber < 3) {
			if (playLevelNumber == 1) {
				statsManager.logConversion(StatsManager.StatsConversions.TUTORIAL_TAP_PLAY_FIRST);
			}
			else {
				statsManager.logConversion(StatsManager.StatsConversions.TAP_PLAY_SECOND);
			}
		}

		StartCoroutine(CoroutineLevelPlay(playLevelNumber));

    }
	public void OnGemAddClick() {
		Debug.LogError("OnGemAddClick：对话框");
		// Calls a static method on an Android Java class instead of opening an in-game shop.
		AndroidJavaClass androidJC = new AndroidJavaClass("com.dialog.DialogUtils");
		androidJC.CallStatic("ShowDialog");

	}

	public void OnLivesAddClick() {
		popup.Open(PopupType.LIFE_SHOP);
	}

	/// <summary>
	/// Builds a remote snapshot of a room from PlayerPrefs. Each stuff and the star stuff record
	/// the stored variant, with isMounted true when a variant is stored. The room state and the
	/// bonus expiry are added. Returns null when the inventory doesn't load.
	/// </summary>
	public static HDFirebase.Room CreateFirebaseRoom(string roomName) {
		HDFirebase.Room roomData = null;

		var room = LoadRoomInventory(roomName);
		if (room!=null) {

			roomData = new HDFirebase.Room();
			if (room.stuffList.Any()) {
				foreach(var roomStuff in room.stuffList) {
					int stuffOption = GetPlayerStuffVariant(roomName, roomStuff.name);
					HDFirebase.Room.Stuff stuff = new HDFirebase.Room.Stuff();
					stuff.name = roomStuff.name;
					stuff.isMounted = stuffOption != NO_VARIANT;
					stuff.variantIndex = stuffOption;
					roomData.stuffList.Add(stuff);
				}
			}

			if (room.starStuff != null) {
				int stuffOption = GetPlayerStuffVariant(roomName, room.starStuff.name);
				HDFirebase.Room.Stuff starStuff = new HDFirebase.Room.Stuff();
				starStuff.name = room.starStuff.name;
				starStuff.isMounted = stuffOption != NO_VARIANT;
				starStuff.variantIndex = stuffOption;
				roomData.starStuff = starStuff;
			}

			roomData.state = GetRoomState(roomName);
			roomData.SetExpired(HDBonusRoom.GetExpired(roomName));
		}
		return roomData;
	}

	/// <summary>
	/// Returns null when the file is missing or deserialization throws; the exception is logged and
	/// the file is closed either way.
	/// </summary>
	private static HDPlayerRoom LoadPlayerStuff(string stuffSaveFilename) {
		HDPlayerRoom roomStuff = null;
		if (File.Exists(stuffSaveFilename)) {
			FileStream file = File.Open(stuffSaveFilename, FileMode.Open);
			if (file != null) {
				try {
					roomStuff = (HDPlayerRoom)new BinaryFormatter().Deserialize(file);
				}
				catch (System.Exception e) {
					roomStuff = null;
					Debug.LogException(e);
				}
				file.Close();
			}
		}
		return roomStuff;
	}

    /// <summary>
    /// Room clicks are handled only while the stuff-set toggle shows the player's own stuff
    /// (negative index); without a toggle they are never handled.
    /// </summary>
    private bool PlayerStuffIsEnabled() {
		return stuffSetToggle != null && stuffSetToggle.GetIndex() < 0;
    }

    private void OnStuffSetToggle(int stuffSetIndex) {
        // A non-negative index previews that variant set on every view, and a negative index
        // restores the player's stored stuff.
        if (stuffSetIndex >= 0) {
			SetMode(Mode.GENERAL);
            foreach (var roomStuffView in roomStuffViewList) {
                if (roomStuffView != null) {
                    roomStuffView.SetVariantActive(stuffSetIndex, true);
                }
            }
        }
        else {
            OpenPlayerStuff();
        }
    }

	public void UnloadCurrentRoom() {
		// Does nothing without a room instance, so the view list and star view are kept in that
		// case.
		if (roomInstance != null) {
			roomStuffViewList.Clear();

            starStuffView = null;

            GameObject.Destroy(roomInstance);
            Resources.UnloadUnusedAssets();
		}
	}

	public void LoadRoom() {
		LoadRoom(player.CurrentRoomNumber);
	}

	public void LoadRoom(int roomNumber, bool force = false) {
		LoadRoom(roomNumber.ToString(), force);
	}

	public void LoadRoom(string roomName, bool force = false) {
		// Ignored while a load is pending, and ignored for the room already shown unless forced.
		if (roomIsLoading) {
			return;
		}
		if (!force && currRoom != null && currRoom.name == roomName) {
			return;
		}
		roomIsLoading = true;
		LoadingView.SetVisible(true);
		
		string roomPrefabName = string.Format(ROOM_PREFAB_FORMAT, roomName);
		var roomPrefabResourcePath = System.IO.Path.Combine("prefab/room", roomPrefabName);
		// Resources are tried first; when the prefab is not there, it comes from asset bundles and
		// InstantiateRoom runs in the callback.
		var roomPrefab = Resources.Load <GameObject> ( roomPrefabResourcePath );
		if (roomPrefab) {
			InstantiateRoom(roomName, roomPrefab);
		} else {
			HDAssetBundlesMaster.Instance.LoadAssetAsync<GameObject>(roomPrefabName, (prefab) => InstantiateRoom(roomName, prefab));
		}
	}

	/// <summary>
	/// The new room is instantiated before the old one is destroyed, and it becomes the root's
	/// first child. When the prefab or inventory is missing, nothing changes except that the
	/// loading view is hidden and the load guard is released.
	/// </summary>
	private void InstantiateRoom(string roomName, GameObject prefab) {
		
		if (prefab != null) {
			RoomInventory roomInventory = LoadRoomInventory(roomName);
			if (roomInventory != null) {
				GameObject room = Instantiate(prefab, transform);
				if (room != null) {
					UnloadCurrentRoom();
					roomInstance = room;
					roomInstance.transform.SetAsFirstSibling();
					currRoom = roomInventory;
					HDRoomShroud.Instance.SetImage(currRoom.Shroud);
					currRoom.SortStuffList();
					currentRoomIsComplete = false;

					// Update player
					if (currRoom.isBonus) {
						StatsBonusRoomEnter(currRoom.name);
						HDBonusRoom.Instance.SetEntered(true, currRoom.name);
					} else {
						player.CurrentRoomNumber = currRoom.GetRoomNumber();
						HDBonusRoom.Instance.SetEntered(false);
					}

					// Tutorial state is set before OpenPlayerStuff, because SetPurchaseEnabled
					// there reads whether the tutorial is active.
					UpdateTutorial();
					OpenPlayerStuff();
				}
			}
		}
		LoadingView.SetVisible(false);
		roomIsLoading = false;
	}

	private void StatsBonusRoomEnter(string nameR) {
		// Logged only before the bonus room has started. Example: room "br2" at level 37 logs
		// 2037; any other bonus room logs 1037.
		if (!player.isBonusRoomStarted()) {
			int testCase = 1000;
			if(nameR == "br2"){
				testCase = 2000;
			}
			statsManager.logABParam(testCase + player.LevelNumber, 1);
		}
	}

	private void UpdateTutorial() {
		bool firstStart = false;
		// The full stuff tutorial runs only in room 1 when the last played level is 1; otherwise
		// it is moved past PLAY_LEVEL and disabled.
		if (1 == player.CurrentRoomNumber) {
			firstStart = player.LastPlayedLevelNumber == 1;
		}
		if (!firstStart) {
			//Until to another message about what the player should do we show those message with the play button
			stuffTutorial.PassStep(HDRoomStuffTutorial.Step.PLAY_LEVEL);
		}
		stuffTutorial.SetEnabled(firstStart);
		UpdateBonusStuffTutorial();
	}

	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject) {
		if (theChangedSubject == playerGems) {

			UpdatePlayerAssets();

		}
		else if (theChangedSubject == playerLife) {

			UpdatePlayerAssets();

		}
	}

    public void OnStuffVariantSelected(HDRoomStuffView stuffView, int index) {
        if (stuffView != null && stuffView.GetPurchased()) {
            stuffTutorial.PassStep(HDRoomStuffTutorial.Step.SELECT_STUFF_VARIANT);
            statsManager.logConversion(StatsManager.StatsConversions.TUTORIAL_SELECT_STUFF_VARIANT);
        }
    }

	private void ValidateCurrentRoom() {
		// Checked only once per load, before the reward is claimed, and only for bonus rooms or
		// rooms past the last completed one.
		if (!currentRoomIsComplete && currRoom != null && !player.RoomRewardIsClaimed(currRoom.name)) {
			if (currRoom.isBonus || player.CurrentRoomNumber > player.GetLastCompleteRoom()) {
				// Completion compares regular purchases with the stuff count; the star stuff is
				// not needed.
				currentRoomIsComplete = PurchasedStuffCount >= currRoom.stuffList.Count;
				UpdateRoomProgress();
				if (currentRoomIsComplete) {
					SetRoomState(currRoom.name, RoomState.COMPLETE);
					if (currRoom.isBonus) {
						CheckForBonusRoom();
						// Completion is logged as 3000 plus the level number for bonus rooms, and
						// as the room number for regular rooms.
						statsManager.logABParam(3000 + player.LevelNumber, 1);
					} else {
						player.SetLastCompleteRoom(player.CurrentRoomNumber);
						statsManager.logABParam(player.CurrentRoomNumber, 3);
					}
					popup.Open(PopupType.HD_ROOM_COMPLETE);
				}
			}
		}
	}

	public Reward GetRoomReward() {
		return currRoom.reward;
	}

	public Sprite GetHouseIcon() {
		return currRoom.houseIcon;
	}

	public Sprite GetClientAvatar() {
		return currRoom.clientAvatar;
	}

	public void ClaimRoomReward() {
		// Pays out once per room name. Pre-boosters are added only when positive, while hammer and
		// brush amounts are always passed.
		if (!player.RoomRewardIsClaimed(currRoom.name)) {
			player.Gems += currRoom.reward.gemAmount;
			if (currRoom.reward.preboosterAmount > 0) {
				player.AddBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS,	currRoom.reward.preboosterAmount);
			}
			player.AddBoosterAsset(BoosterType.HUMMER,					currRoom.reward.hammerAmount);
			player.AddBoosterAsset(BoosterType.BRUSH,					currRoom.reward.brushAmount);
			player.SetRoomRewardClaimed(currRoom.name, true);
		}
	}

	public void PlayClickSFX() {
		if (clickSFX) {
			clickSFX.PlaySound();
		}
	}

	public static bool InvalidateRoomComplete(int roomNumber) {
		return InvalidateRoomComplete(roomNumber.ToString());
	}

	/// <summary>
	/// Returns true when the stored state is already COMPLETE, or when every inventory stuff has a
	/// stored variant; in the second case COMPLETE is also saved. A missing inventory leaves it
	/// false.
	/// </summary>
	public static bool InvalidateRoomComplete(string roomName) {
		bool roomIsComplete = GetRoomState(roomName) == RoomState.COMPLETE;
		if (!roomIsComplete) {
            RoomInventory room = LoadRoomInventory(roomName);
            if (room != null) {
                int numStuffPurchased = 0;
                foreach (RoomStuff roomStuff in room.stuffList) {
                    if (GetPlayerStuffVariant(roomName, roomStuff.name) != NO_VARIANT) {
                        numStuffPurchased++;
                    }
                }
                roomIsComplete = numStuffPurchased >= room.stuffList.Count;
				if (roomIsComplete) {
					SetRoomState(roomName, RoomState.COMPLETE);
				}
			}
		}
		return roomIsComplete;
	}

	public void OpenMap() {
	}

	public void OnStuffBrowserActive(bool active) {
		if (!active) {
			// Closing without accepting restores the variant saved when the browser opened.
			if (currentStuffView != null && safeStuffVariant.HasValue) {
				// Revert changes to stuff
				currentStuffView.SetVariantActive(safeStuffVariant.Value, true);
				safeStuffVariant = null;
			}
			// Closing the browser can complete the room or launch the star flight.
			ValidateCurrentRoom();
			CheckForStarStuff();
		}
	}

	public static string GetPath(Transform obj) {
		string path = "" ;
		if (obj != null) {
			path = obj.name;
			// Builds a name path from the root down, for example "Root/Room/Sofa".
			while (obj.parent != null) {
				obj = obj.parent;
				path = Path.Combine(obj.name, path);
			}
		}
		return path;
	}

	public static string BuildSiblingPath(Transform obj) {
		string siblingPath = "" ;
		if (obj != null) {
			// Each level's sibling index is padded to three digits, for example "000/002/005", so
			// that string order matches numeric order up to 999 siblings.
			siblingPath = obj.GetSiblingIndex().ToString("D3");
			while (obj.parent != null) {
				obj = obj.parent;
				siblingPath = Path.Combine(obj.GetSiblingIndex().ToString("D3"), siblingPath);
			}
		}
		return siblingPath;
	}

	private string GetSiblingPath(Transform obj) {
		string siblingPath = "";
		// Builds the sibling path with BuildSiblingPath and stores it in the map under the
		// transform.
		if (!siblingPathByTransformMap.TryGetValue(obj, out siblingPath) || !string.IsNullOrEmpty(siblingPath)) {
			siblingPath = BuildSiblingPath(obj);
			siblingPathByTransformMap[obj] = siblingPath;
		}
		return siblingPath;
	}

	private bool ModeIs(Mode theMode) {
		return currentMode.HasValue && currentMode.Value == theMode;
	}

	private void OpenStuffBrowser(HDRoomStuffView roomStuffView) {
		// Only purchased stuff can be browsed; the current variant is kept so it can be restored
		// on close.
		if (roomStuffView.GetPurchased()) {
			currentMode = Mode.STUFF_BROWSER;
			SetPurchaseEnabled(value:false);
			currentStuffView = roomStuffView;
			safeStuffVariant = roomStuffView.GetVariant();
			stuffBrowser.Open(roomStuffView);
		}
	}

	private void FixedUpdate() {
		// Clicks are ignored while preview sets, shrouds, tutorials or the level play hint are
		// active.
		if (!PlayerStuffIsEnabled() || mainCamera == null || HDShroudView.instance.GetVisible() || HDRoomShroud.Instance.GetVisible()
			|| stuffTutorial.GetActive() || bonusStuffTutorial.GetActive() || levelPlayHint.GetActive()) {
			return;
		}

		if (Input.GetMouseButtonDown(0)) {
            Collider2D selectedCollider = null;
            Vector3 clickPosition = Input.mousePosition;
            clickPosition.z = mainCanvas.planeDistance;
            // A zero direction returns every 2D collider under the click point.
            RaycastHit2D[] hits = Physics2D.RaycastAll(mainCamera.ScreenToWorldPoint(clickPosition), Vector3.zero);
            string selectedSiblingPath = "";
            for (int i = 0; hits != null && i < hits.Length; i++) {
                RaycastHit2D hit = hits[i];
                // ensure most front object is selected
                string siblingPath = GetSiblingPath(hit.transform);
                // The hit with the greatest sibling path wins; "000/002/005" beats "000/002/001".
                if (siblingPath.CompareTo(selectedSiblingPath) > 0) {
                    selectedCollider = hit.collider;
                    selectedSiblingPath = siblingPath;
                }
            }
			if(selectedCollider != null){
				Transform parent = selectedCollider.transform.parent;
				if (parent != null) {
					HDRoomStuffView roomStuffView = parent.GetComponent<HDRoomStuffView>();
					if (roomStuffView != null) {
						// Resets input so other handlers in this frame don't also react to the
						// click.
						Input.ResetInputAxes();
						// A click on stuff in general mode opens it in the browser; in any other
						// mode it returns to general. A click that hits no collider also returns
						// to general.
						if (ModeIs(Mode.GENERAL)) { // switch to stuff browsing
							PlayClickSFX();
							SetMode(Mode.STUFF_BROWSER, roomStuffView);
						}
						else { // switch to general mode
							SetMode(Mode.GENERAL);
						}
					}
				}
			}
			else {
				SetMode(Mode.GENERAL);
			}
		}
	}

	void CheckLevelGift() {
		// With notice level 11: before level 10, the level 25 reward is marked claimed and the box
		// is hidden. The box shows from level 12 while the reward is unclaimed, and past level 25
		// it also bounces, repeating after a random 1–7 second pause.
		if (player.LastPlayedLevelNumber < levelGift.noticeLevel - 1) {
			player.SetLevelRewardClaimed(levelGift.targetLevel);
			levelGiftBox.gameObject.SetActive(false);
		}
		else {
			bool isActive = player.LastPlayedLevelNumber > levelGift.noticeLevel && !player.LevelRewardIsClaimed(levelGift.targetLevel);
			levelGiftBox.gameObject.SetActive(isActive);

			if (isActive && player.LastPlayedLevelNumber > levelGift.targetLevel) {
				// Auto-kill is off so that the same tween can be restarted; OnLevelGiftBox kills
				// it.
				Tweener tween = levelGiftBox.transform.DOPunchPosition(Vector3.up * 20, 0.25f, 3, 1).SetEase(Ease.InBack).SetAutoKill(false);
				tween.OnComplete(() => {
					DOVirtual.DelayedCall(UnityEngine.Random.Range(1f,7f), () => {
						tween.Restart();
					});
				});
			}
		}
	}

	void CheckForBonusRoom()
	{
		HDBonusRoom.Instance.StartChecking();
	}

	public void ClaimLevelReward(LevelGift theLevelGift) {
		if (!player.LevelRewardIsClaimed(theLevelGift.targetLevel)) {
			player.Gems += theLevelGift.reward.gemAmount;
			// Unlike ClaimRoomReward, all three boosters are added without checking their amounts.
			player.AddBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS,	theLevelGift.reward.preboosterAmount);
			player.AddBoosterAsset(BoosterType.HUMMER,	                theLevelGift.reward.hammerAmount);
			player.AddBoosterAsset(BoosterType.BRUSH,	                theLevelGift.reward.brushAmount);
			player.SetLevelRewardClaimed(theLevelGift.targetLevel);
		}

		// Rechecks infinite life, the gift box and the bonus room, whether or not anything was
		// paid.
		CheckInfiniteLife();
		CheckLevelGift();
		CheckForBonusRoom();
	}

	public void OnLevelGiftBox() {
		HDLevelGiftPopup popup = this.popup.Create<HDLevelGiftPopup>(PopupType.HD_LEVEL_GIFT);
		if (popup != null) {
			popup.SetLevelReward(levelGift);
			popup.Show(null);
			levelGiftBox.transform.DOKill();
		}
	}

	private void UpdateRoomProgress() {
		// Shows regular purchases as a fraction of the stuff count, so 7 of 10 gives 0.7.
		progressBar.SetProgress((float)PurchasedStuffCount / (float)currRoom.stuffList.Count);

		if (!currRoom.isBonus) {
			// Room 3 with 7 purchases logs 307.
			int logValue = player.CurrentRoomNumber * 100 + PurchasedStuffCount;
			statsManager.logABParam(logValue, 2);
		}
	}

	private void UpdateBonusStuffTutorial() {
		bool enabled = false;
		if (1 == player.CurrentRoomNumber) {
			// Room 1 only: it is shown for the bonus step once the star is bought, or for the
			// progress step at exactly 9 purchases, while that step remains. Otherwise it is
			// disabled.
			if (starStuffView != null && starStuffView.GetPurchased() && bonusStuffTutorial.HasStep(HDRoomBonusStuffTutorial.Step.BONUS_STUFF)) {
				bonusStuffTutorial.SetEnabled(enabled = true);
			}
			else if (PurchasedStuffCount == PROGRESS_BAR_TUTORIAL_STUFF_AFTER && bonusStuffTutorial.HasStep(HDRoomBonusStuffTutorial.Step.ROOM_PROGRESS)) {
				bonusStuffTutorial.SetEnabled(enabled = true);
			}
		}
		if (!enabled) {
			bonusStuffTutorial.SetEnabled(false);
		}
	}

	private void CheckForStarStuff() {
		// Fires once, when purchases reach exactly one above the star's purchaseOrder; with
		// purchaseOrder 4 that is at 5. Setting the mode directly means the next room click
		// returns to general mode.
		if (starIsInProgress && starStuffView != null && !starStuffView.GetPurchased() && !starStuffView.GetPurchaseEnabled() && PurchasedStuffCount == (1 + currRoom.starStuff.purchaseOrder)) {
			currentMode = Mode.STUFF_BROWSER;
			progressStarFlight.Play(
				starStuffView.GetSelectorPosition(),
				onStart: () => { progressBar.SetStarPosition(0); },
				onComplete: () => { starStuffView.SetPurchaseEnabled(true); });
			starIsInProgress = false;
		}
	}

	private void OnBonusStuffTutorialStep(int step) {
        // Step 2 of the bonus tutorial rechecks room completion.
        if (step == 2) {
			ValidateCurrentRoom();
		}
	}

	public void OnSettingBtnClecked() {
        popup.Open(PopupType.HD_SETTINGS);

		// Calls a static method on an Android Java class after the settings popup opens.
		AndroidJavaObject obj = new AndroidJavaClass("com.lin.sdk.ad.AdManager");
		obj.CallStatic("ShowInsert");
    }

	////////////////////////////////////////////////
	//  D E B U G
	////////////////////////////////////////////////
	public void SetRoomAlmostCompleted_DEBUG() {

		stuffTutorial.SetStep(HDRoomStuffTutorial.Step.COMPLETE);
		stuffTutorial.SetEnabled (false);
		SetMode(Mode.GENERAL);

		// Set [last bonus stuff if not purchased] / [last stuff if it's not] purchased to unpurchased
		if (starStuffView != null && !starStuffView.GetPurchased()) {
			starStuffView.SetVariantActive(0, true);
			starStuffView.SetPurchased(true);
			SetPlayerStuffVariant(currRoom.name, starStuffView);

			progressBar.SetStarPosition(0f);
		}

		int lastStuffIndex = currRoom.stuffList.Count - 1;
		RoomStuff lastStuff = currRoom.stuffList[lastStuffIndex];

		// Set the rest of the stuff to (purchased) active
		foreach (var roomStuffView in roomStuffViewList) {
			if (roomStuffView.GetName() == lastStuff.name) {
				if (roomStuffView.GetPurchased()) {
					roomStuffView.SetPurchased(false);
					PurchasedStuffCount--;
				}
			}
			else {
				if (!roomStuffView.GetPurchased()) {
					roomStuffView.SetVariantActive(0, true);
					roomStuffView.SetPurchased(true);
					PurchasedStuffCount++;
				}
			}
			SetPlayerStuffVariant(currRoom.name, roomStuffView);
		}
			
		SetPurchaseEnabled(true);
		UpdateRoomProgress();
	}

	public void CheckLevelsExist_DEBUG() {
		StartCoroutine(CoroutineCheckLevels());
	}

	public void ShowDebugPanel_DEBUG() {
		// Toggles the debug panel on and off.
		debugPanelParent.SetActive(!debugPanelParent.active);
	}

	public void ShowMainDebugPanel_DEBUG() {
		// Shows the main debug panel or the asset bundles panel, never both.
		bool isActive = !mainDebugPanelParent.activeInHierarchy;
		mainDebugPanelParent.SetActive(isActive);
		AssetBundlesPanel_DEBUG.SetActive(!isActive);
	}

	public void AssetBundlesPanel_Show_DEBUG() {
		bool isActive = !AssetBundlesPanel_DEBUG.activeInHierarchy;
		AssetBundlesPanel_DEBUG.SetActive(isActive);
		debugPanelParent.SetActive(!isActive);
	}

	private IEnumerator CoroutineCheckLevels() {

		string str = "";
		string strError = "NO Error!";

		int txtxCount = 0;
		// Loads levels 1 to 602, one every 0.2 seconds (about two minutes). The panel text resets
		// after 16 lines, failing levels are collected, and the collected list is shown at the
		// end.
		for (int i = 1; i < 603; ++i) {
			yield return new WaitForSeconds(0.2f);
			if (txtxCount > 15){
				str = "";
				txtxCount = 0;
			}
			if (HDGlobal.LevelConfig.Load(i, player.GetTestGroup())) {
				str = str + i + " - OK \n";
				txtxCount++;
			}
			else{
				str = str + i + " - ERROR! \n";
				txtxCount++;
				strError = strError + i + " - ERROR! \n";
			}
			debugPanel.SetText(str);
		}

		debugPanel.SetText(strError);
	}



	public static RoomInventory LoadRoomInventory(int roomNumber) {
		RoomInventory ret = null;
		// Only room numbers 1 to 11 resolve; any other number returns null.
		if (roomNumber >= 1 && roomNumber <= 11) {
			ret = LoadRoomInventory(roomNumber.ToString());
		}
		return ret;
	}

	public static RoomInventory LoadRoomInventory(string name) {
		// Loads the inventory asset at Data/Rooms/<name>; bonus rooms use their own names here.
		return Resources.Load<RoomInventory>(Path.Combine("Data/Rooms", name));
	}

	public bool IsBonusRoom() {
		return currRoom != null && currRoom.isBonus;
	}

	private void UpgradePlayerStuffPrefs() {
		int maxUnlockedRoom = player.GetMaxUnlockedRoom();
		string playerRoomSaveFilename = Path.Combine(Application.persistentDataPath, PLAYER_ROOM_SAVE_FILENAME);

		// For rooms 1 to 11, the save file path swaps the extension for the room number, so
		// "playerroom.save" becomes "playerroom.3". Each file found is moved into PlayerPrefs and
		// then deleted, so the migration runs once per file.
		ForEachRoom((roomNumber) => {
			string stuffSaveFilename = Path.ChangeExtension(playerRoomSaveFilename, roomNumber.ToString());
            if (File.Exists(stuffSaveFilename)) {
				string roomName = roomNumber.ToString();

				// First complete rooms
				if (roomNumber < maxUnlockedRoom) {
					SetRoomState(roomName, RoomState.COMPLETE);
				}

				// Next delete file
				HDPlayerRoom roomStuff = LoadPlayerStuff(stuffSaveFilename);
                if (roomStuff != null) {
                    if (roomStuff.stuffMap.Any()) {
                        int purchasedCount = 0;
                        foreach (HDPlayerRoom.Stuff stuff in roomStuff.stuffMap.Values) {
                            // Unpurchased entries are written as NO_VARIANT, which removes their
                            // key.
                            SetPlayerStuffVariant(roomName, stuff.name, stuff.isPurchased ? stuff.optionIndex : NO_VARIANT);
                            if (stuff.isPurchased) {
                                purchasedCount++;
                            }
                        }
                        RoomInventory roomInventory = LoadRoomInventory(roomName);
                        // When all inventory stuff was purchased in the old save, the room is also
                        // marked complete.
                        if (purchasedCount >= roomInventory.stuffList.Count) {
                            SetRoomState(roomName, RoomState.COMPLETE);
                        }
                    }
                    if (roomStuff.starStuff != null) {
                        SetPlayerStuffVariant(roomName, roomStuff.starStuff.name, roomStuff.starStuff.isPurchased ? roomStuff.starStuff.optionIndex : NO_VARIANT);
                    }
                }
                File.Delete(stuffSaveFilename);
            }
		});
	}

	static string GetStuffPlayerPrefsKey(in string roomName, in string stuffName) {
		return string.Format(ROOM_STUFF_VARIANT_PREF, roomName, stuffName);
	}

	/// <summary>
	/// Does nothing when either trimmed name is null or empty; NO_VARIANT removes the key instead
	/// of storing -1.
	/// </summary>
	public static void SetPlayerStuffVariant(string roomName, string stuffName, int variant) {

		string tempRoomName = roomName?.Trim();
		string tempStuffName = stuffName?.Trim();
		if (!string.IsNullOrEmpty(tempRoomName) && !string.IsNullOrEmpty(tempStuffName)) {
			if (variant == NO_VARIANT) {
				PlayerPrefs.DeleteKey(GetStuffPlayerPrefsKey(in tempRoomName, in tempStuffName));
			}
			else {
				PlayerPrefs.SetInt(GetStuffPlayerPrefsKey(in tempRoomName, in tempStuffName), variant);
			}
		}
	}

	/// <summary>
	/// Applies remote room data to PlayerPrefs. Stuff entries are written even when the inventory
	/// lacks them, while the state and expiry are written only when present. It finishes with
	/// InvalidateRoomComplete, which may set the room to COMPLETE.
	/// </summary>
	public static void SetPlayerStuff(string roomName, HDFirebase.Room roomData) {
		if (roomData != null) {

			// Accept values that may not exist
			if (roomData.stuffList.Any()) {
				foreach(var stuff in roomData.stuffList) {
					SetPlayerStuffVariant(roomName, stuff.name, stuff.isMounted ? stuff.variantIndex : NO_VARIANT);
				}
			}
			HDFirebase.Room.Stuff starStuff = roomData.starStuff;
			if (starStuff != null) {
				SetPlayerStuffVariant(roomName, starStuff.name, starStuff.isMounted ? starStuff.variantIndex : NO_VARIANT);
			}

			// Accept values that do exist
			if (roomData.state != RoomState.UNKNOWN) {
				SetRoomState(roomName, roomData.state);
			}

			DateTime? expired = roomData.GetExpired();
			if (expired != null) {
				HDBonusRoom.SetExpired(roomName, expired);
			}

			InvalidateRoomComplete(roomName);
		}
	}

	private void SetPlayerStuffVariant(string roomName, HDRoomStuffView stuff) {
		if (stuff != null && !string.IsNullOrEmpty(roomName)) {
			// Unpurchased views are saved as NO_VARIANT, which removes their key.
			SetPlayerStuffVariant(roomName, stuff.GetName(), stuff.GetPurchased() ? stuff.GetVariant() : NO_VARIANT);
		}
	}

	public static void DeletePlayerStuff(string roomName) {
		DeletePlayerStuff(LoadRoomInventory(roomName));
	}

	private static void DeletePlayerStuff(RoomInventory room) {
		// Clears every stuff variant and the star stuff; a missing or empty inventory leaves
		// PlayerPrefs untouched, and a null star name is skipped by the setter.
		if (room != null && room.stuffList.Any()) {
			foreach (var stuff in room.stuffList) {
				SetPlayerStuffVariant(room.name, stuff.name, NO_VARIANT);
			}
			SetPlayerStuffVariant(room.name, room.starStuff?.name, NO_VARIANT);
		}
	}

	public static void ForEachRoom(Action<int> action) {
		// Room numbers 1 to 11 match the range LoadRoomInventory(int) accepts.
		for (int roomNumber = 1; roomNumber <= 11; ++roomNumber) {
			action?.Invoke(roomNumber);
		}
	}

    public static void SetRoomState(string roomName, RoomState value) {
        if (!string.IsNullOrEmpty(roomName)) {
            PlayerPrefs.SetInt(ROOM_STATE_PREF + roomName, (int)value);
        }
    }

    public static RoomState GetRoomState(string roomName) {
        RoomState roomState = RoomState.UNKNOWN;
        // A stored number that is not a defined RoomState value yields UNKNOWN.
        int roomStateValue = PlayerPrefs.GetInt(ROOM_STATE_PREF + roomName, 0);
        if (Enum.IsDefined(typeof(RoomState), roomStateValue)) {
            roomState = (RoomState)roomStateValue;
        }
        return roomState;
    }

	public void ResetPlayerStuff_DEBUG() {
	}

	public void SetRoomUnlocked_DEBUG() {
	}

	public void SetNotLastRoomUnlocked_DEBUG() {
    }

	public void ResetBonusRoom_DEBUG() {
	}

	public void ResetAllBonusRooms_DEBUG() {
	}

	public void ResetCouponsAmount() {
		player.BeanAmount = 0;
		UpdatePlayerAssets();
	}

	public void SetBonusRoomTime_DEBUG() {
    }

	public void ResetPlayerProgress_DEBUG() {
	}

	public void IncreaseMoreCoins_DEBUG() {
	}

	public void IncreaseMoreGems_DEBUG() {
	}

	public void IncreaseMoreBeans_DEBUG() {
	}

	public void SetFullLife_DEBUG() {
	}

	private void Upgrade_MaxUnlockedRoom_to_LastCompleteRoom() {
		int LastCompleteRoom = player.GetLastCompleteRoom();
		// -1 means no last complete room is stored yet. It is derived from the highest unlocked
		// room: with room 4 unlocked, it becomes 4 if room 4 is complete and 3 otherwise.
		if (LastCompleteRoom == -1) {
			int maxUnlockedRoom = player.GetMaxUnlockedRoom();
			LastCompleteRoom = InvalidateRoomComplete(maxUnlockedRoom) ? maxUnlockedRoom : maxUnlockedRoom - 1;
			player.SetLastCompleteRoom(LastCompleteRoom);
		}
	}

	public static int GetPlayerStuffCount(string roomName) {
		return PlayerPrefs.GetInt(ROOM_PURCHASED_STUFF_COUNT+roomName, 0);
	}

	public static void SetPlayerStuffCount(string roomName, int value = 0) {
		// Zero or negative values remove the key, and GetPlayerStuffCount then returns 0.
		if (value > 0) {
			PlayerPrefs.SetInt(ROOM_PURCHASED_STUFF_COUNT+roomName, value);
		}
		else {
			PlayerPrefs.DeleteKey(ROOM_PURCHASED_STUFF_COUNT+roomName);
		}
	}
		
	private void CheckInfiniteLife () {
		
		// Only past level 14. A stored expiry that is still active starts the timer, and an
		// inactive one disables infinite life. With no stored expiry, the player gets one hour, 5
		// lives and the popup, once.
		if (player.LastPlayedLevelNumber > 14) {
			DateTime? timerInfiniteLifeExpired = TimerUtils.GetTimerExpired("infinite-life-expired");
			if (timerInfiniteLifeExpired != null) {
				if(TimerUtils.getTimerIsActive(timerInfiniteLifeExpired.Value, "infinite-life-expired")) {
					ActivateInfiniteLife(timerInfiniteLifeExpired.Value);
				}
				else {
					DisableInfiniteLife();
				}
			}
			else {
				DateTime expired = DateTime.Now.AddMinutes(60);
				TimerUtils.SetTimerExpired(expired, "infinite-life-expired");
				ActivateInfiniteLife(expired);

				player.Lives = 5;
				player.RefreshLife(tickTimer : true);

				// Show popup
				OnInfiniteLifeClick();
			}
		}
	}

	public void SetCoinsAmount(int value) {
		// Tweens from the last shown value to the new one over 0.2 seconds, writing coinsAmount
		// each step so an interrupted tween continues from what is on screen.
		DOTween.To( x => coinsAmountText?.SetText((coinsAmount = (int)x).ToString()), coinsAmount, value, 0.2f);
	}

	public void SetGemsAmount(int value) {
		gemsAmountText?.SetText(value.ToString());
	}

	public void SetLivesAmount(int value) {
		livesAmountText?.SetText(value.ToString());
	}

	public void SetCouponsAmount(int value) {
		DOTween.To( x => couponsAmountText?.SetText((couponsAmount = (int)x).ToString()), couponsAmount, value, 0.2f);
	}

	private void DisableInfiniteLife() {

		lifeIsInfinite = false;

		// Stops the timer and cancels an open infinite-life popup before showing the lives counter
		// again.
		if (infiniteLifeTickingCoroutine != null) {
			StopCoroutine(infiniteLifeTickingCoroutine);
		}
		infiniteLifeTickingCoroutine = null;

		if (infiniteLifePopup != null && infiniteLifePopup.gameObject != null) {
			infiniteLifePopup.OnCancel();
			infiniteLifePopup = null;
		}

		InfiniteLife.SetActive(false);
		Lives.SetActive(true);
	}

	private void ActivateInfiniteLife(DateTime expired) {

		lifeIsInfinite = true;

		InfiniteLife.SetActive(true);
		Lives.SetActive(false);

		// A running timer is stopped first, so only one countdown runs.
		if (infiniteLifeTickingCoroutine != null) {
			StopCoroutine(infiniteLifeTickingCoroutine);
		}
		int timeLeft = TimerUtils.GetTimerExpiredTimeLeft("infinite-life-expired");
		infiniteLifeTickingCoroutine = StartCoroutine(CoroutineInfinitLifeTicking(expired, timeLeft));
	}

	private IEnumerator CoroutineInfinitLifeTicking(DateTime expired, int timeLeft) {
		int ss = 1;
		// Seconds left are rounded up by one; an expiry 90.4 seconds away shows "01:31". The loop
		// ends at zero, when infinite life is switched off, or when the count exceeds the stored
		// time left by more than 2.
		while (ss > 0 && lifeIsInfinite && ss <= (timeLeft + 2)) {
			ss = (int)(expired - DateTime.Now).TotalSeconds + 1;
			if (ss >= 0) {
				InfiniteLifeTimer?.SetText(string.Format("{0:D2}:{1:D2}", ss / 60, ss % 60));
				yield return  new WaitForSeconds (1.0f);
			}
		}
		InfiniteLifeTimer?.SetText(string.Empty);
		DisableInfiniteLife();
	}

	public void OnInfiniteLifeClick() {
		HDInfiniteLifePopup popup = this.popup.Create<HDInfiniteLifePopup>(PopupType.HD_INFINITE_LIFE);
		if (popup != null) {
			popup.Show(null);
			// Kept so that DisableInfiniteLife can cancel the popup.
			infiniteLifePopup = popup;
		}
	}

	public void CheckInfiniteLifeEx() {
		CheckInfiniteLife();
	}

	public void SetInfiniteLife_DEBUG() {
	}

	public void SetSPOne_DEBUG() {
	}

	public void TestRF_DEBUG() {
	}

	public void PopupBonusRoomComingSoon() {
		HDBonusRoomComingSoonPopup popup = this.popup.Open<HDBonusRoomComingSoonPopup>(PopupType.HD_BONUS_ROOM_COMING_SOON);
		if (popup) {
			// The popup shows the inventory of the next bonus room.
			string expiredRoomNumber = HDBonusRoom.GetNextRoom();
			popup.SetRoom(LoadRoomInventory(expiredRoomNumber));
		}
	}

	private void InvalidateBonusRoomConfigToggle_DEBUG() {
	}

	private void RegisterBonusRoomConfigToggle_DEBUG() {
	}

	private void OnBonusRoomConfigToggle_DEBUG(Toggle toggle) {
	}

	public void SetPlayerAsLevelsTester_DEBUG() {
	}

	public void OnShowCouponsNote() {
		popup.Open(PopupType.COUPON_INFO);
	}

	private void OnDownloadError(string error){
		popup.Open(PopupType.DOWNLOAD_WARNING);
	}

	/////////////////////////////////////////////////////
	//  A S S E T   B U N D L E S   D E B U G   P A N E L
	/////////////////////////////////////////////////////
	
	public void AssetBundlesPanel_Reset_DEBUG() {
		HDAssetBundlesMaster.Instance.Reset_DEBUG();
	}

	private void AssetBundlesPanel_InvalidateModeToggle_DEBUG() {
	}

	private void AssetBundlesPanel_RegisterModeToggle_DEBUG() {
	}

	private void AssetBundlesPanel_OnModeToggle_DEBUG(Toggle toggle) {
	}

	[Inject] public DatabaseManager databaseManager {get; set;}
	public void Update() {



		// Escape quits only in this scene and only when no PopupView exists.
		if (Input.GetKeyDown(KeyCode.Escape) && SceneManager.GetActiveScene().name == SCENE && FindObjectOfType<PopupView>() == null) {
			UnityEngine.Debug.LogError("HDRoomRoot_exit");
			Application.Quit();
		}



	}
	public void GiveReward(string str) {
		// Only the exact string "cpmplete" grants 55 gems, saves the player data and refreshes the
		// labels; any other string does nothing.
		if (str.Equals("cpmplete")) {
			Debug.LogError("OnGemAddClick：获得钻石55个");
			player.Gems += 55;
			databaseManager.SaveSelfData();
			UpdatePlayerAssets();
		}
	}
}
