/*
 * Settings popup. Start shows Constants.BUILD_VERSION and sets the music and sound toggles from
 * the muted flags, while Awake and InitDataCollectionData hide the rate-us and data-collection
 * buttons. The Facebook button starts a login, and a successful login triggers a sync of game
 * state with Firebase. Other buttons open the language popup or call a native Android dialog.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase;
using Firebase.Auth;
using Facebook.Unity;
using JsonFx.Json;
using UnityEngine;
using TMPro;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class HDSettingsView : PopupView {
     [SerializeField] private TextMeshProUGUI versionText;

     [SerializeField] private GameObject DataCollectionBtn;

     [SerializeField] private GameObject FBConnectBtn;
     [SerializeField] private GameObject RateUsButton;
     [SerializeField] private GameObject LangButton;

     [SerializeField] private Toggle toggleSFX;
     [SerializeField] private Toggle toggleBGM;

     [SerializeField] private GameObject FBGreen;
     [SerializeField] private GameObject FBRed;
     [SerializeField] private GameObject FBYellow;

     [Inject] public PopupCommand popup { get; set; }
     [Inject] public Player player { get; set; }
	[Inject] public StatsManager statsManager { get; set; }

     public override void OnCancel() {
        base.OnCancel();
     }
     override protected void Awake()
     {
         base.Awake();

         RateUsButton.SetActive(false);
     }

	private void InitCallback()
	{
        Debug.Log("InitCallback");
     }
    protected override void Start() {
         base.Start();
        TextMeshProUGUI versionTextComponent = versionText;
        if (versionTextComponent != null)
        {
            versionTextComponent.SetText(Constants.BUILD_VERSION);
        }
        InitDataCollectionData();
        // Each toggle's on state means muted, matching AudioBGM.muted and AudioSFX.muted.
        toggleBGM.isOn = AudioBGM.muted;
		toggleSFX.isOn = AudioSFX.muted;
     }

     private void InitDataCollectionData()
     {
           DataCollectionBtn.SetActive(false);
     }

     public void OnLanguagePress() {
          popup.Open(PopupType.HD_LANG_SELECT);
     }

     public void OnFBConnectionPress() {
          // The callback runs when the login flow ends. It checks FB.IsLoggedIn itself, because
          // the flow may end without a login.
          FBLogin.PromptForLogin(OnFacebookLoginComplete);
     }



     private void LogoutFacebook() {
     }

     IEnumerator CheckForSuccussfulLogout()
     {
          yield break;
     }

     private void OnFacebookLoginComplete() {
          if (FB.IsLoggedIn) RequestGameStateSync();
     }

     /// <summary>
     /// Asks Firebase for saved game state. If state exists, a sync popup compares the current
     /// level and coins with the saved ones. Cancel only turns background sync back on. Load
     /// applies the saved state with HDRoomRoot.instance.Restart as its callback, then turns
     /// background sync on. If no saved state comes back, the current state is saved instead.
     /// Background sync is turned back on at the end of each path.
     /// </summary>
     private void RequestGameStateSync() {
          HDFirebase.Instance.FindGameStateAsync((HDFirebase.GameState newState) => {
               if (newState != null) {
                    // Open<T> can return null, and then nothing is shown and background sync stays
                    // as it was.
                    HDSyncRequestPopupView popup = this.popup.Open<HDSyncRequestPopupView>(PopupType.HD_SYNC_REQUEST);
                    if (popup != null) {
                         popup.SetCurrentLevel(player.LastPlayedLevelNumber);
                         popup.SetCurrentCoinsAmount(player.Coins);
                         popup.SetLoadingLevel(newState.level);
                         popup.SetLoadingCoinsAmount(newState.coinsAmount);
                         popup.SetOnCancel(() => {
                              HDFirebase.BackgroudSyncIsEnabled = true;
                         });
                         popup.SetOnLoad(() => {
                              HDFirebase.Instance.LoadGameState(newState, HDRoomRoot.instance.Restart);
                              HDFirebase.BackgroudSyncIsEnabled = true;
                         });
                    }
               } else {
                    HDFirebase.Instance.SaveCurrentGameState();
                    HDFirebase.BackgroudSyncIsEnabled = true;
               }
          });
     }

     
     
     public void OnSFXButtonToggled() {
          // Passes the toggle's on state straight through as the muted flag.
          AudioSFX.SetMuted(toggleSFX.isOn);
     }

     public void OnBGMButtonToggled() {
          AudioBGM.SetMuted(toggleBGM.isOn);
     }



     private void InitFBButton() {
     }

     private void SetStateUsLoggedIn(bool isLoggedIn)
     {
     }

     public void OnRateUsClicked() {
     }

     public void OnSupportClicked() {
          Debug.LogError("OnSupportClicked");

		// Calls a static ShowPopupWindow method on a Java class through Unity's Android bridge.
		// AndroidJavaClass only works in Android builds.
		AndroidJavaClass jc = new AndroidJavaClass("com.renvetec.popuwindow.DialogUtils");
		jc.CallStatic("ShowPopupWindow");
     }

     public void OnDataCollectClicked() {
     }

     public void OnInfoClicked() {
          Debug.LogError("OnInfoClicked");
     }
}
