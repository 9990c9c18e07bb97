/*
 * Splash screen view. On start it sets the sound toggles from the current mute state and runs the
 * consent check: in an EU country the play button stays hidden behind the GDPR popup until accept
 * or decline is recorded, while elsewhere the analytics objects are switched on, a refund check
 * starts and play is shown. Play waits a tenth of a second and then loads the room scene. The
 * settings button slides the two sound toggles out to fixed spots and back, using isVisible to
 * choose the direction.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using DG.Tweening;
using strange.extensions.signal.impl;

public class SplashView : View
{
    [SerializeField]
    private GameObject privacyAndTermUseAccept;

    [SerializeField]
    private Button playButton;
    /// <summary>
    /// Returns the button's previous active state, which callers here ignore.
    /// </summary>
    private bool SetPlayActive(bool value = true)
    {
        bool prevValue = playButton.gameObject.activeSelf;
        playButton.gameObject.SetActive(value);
        return prevValue;
    }

    [Inject]
    public RefoundManager refoundManager { get; set; }

    [SerializeField]
    private GameObject gdprPopup;
    [SerializeField]
    private GameObject fluryAnalitic;
    [SerializeField]
    private GameObject kochavaAnalitic;
    [SerializeField]
    private GameObject adjustAnalitic;

	public GameObject gShroud;

    public GameObject gLogo;
    public GameObject gFacebookLoginButton;
    public Toggle toggleSFX;
	public Toggle toggleBGM;

    private bool isVisible = false;

    // Splash Loader
    private string expPath;
    private bool alreadyLogged = false;
    private bool downloadStarted = false;

    private bool gameStarted = false;

    /// <summary>
    /// Targets are measured from the parent's corner, mirrored so the two toggles fan out along
    /// different axes.
    /// </summary>
    private static readonly Vector2 BGM_BTN_VIEW_POSITION = new Vector2(135f, 65f);
    private static readonly Vector2 SFX_BTN_VIEW_POSITION = new Vector2(65f, 135f);

    protected override void Awake()
    {
        base.Awake();
        playButton.onClick.AddListener(OnPlayButtonClick);
    }

    protected override void Start()
    {
        base.Start();
        inidSoundButtons();
        CheckGDPR();
    }

    private void initFB()
    {
        if (!Facebook.Unity.FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            Facebook.Unity.FB.Init(InitCallback);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            Facebook.Unity.FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (Facebook.Unity.FB.IsInitialized)
        {
            // Signal an app activation App Event
            Facebook.Unity.FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void CheckGDPR() {
        InitGDPR();
    }

    private void inidSoundButtons()
    {
        // A toggle that is on means muted, the same meaning the toggle handlers use when writing
        // back.
        if (AudioBGM.muted)
        {
            toggleBGM.isOn = true;
        }
        else
        {
            toggleBGM.isOn = false;
        }

        if (AudioSFX.muted)
        {
            toggleSFX.isOn = true;
        }
        else
        {
            toggleSFX.isOn = false;
        }
    }

    private void InitGDPR()
    {
        if (GDPRUtils.IsEUCountry())
        {
            // Only a stored value of 0 shows the popup; any other value counts as already
            // answered.
            if (GDPRUtils.GetGDPRShowed() == 0)
            {
                gdprPopup.SetActive(true);
                SetPlayActive(false);
            }
            else
            {                
                // The EU branch enables neither the analytics objects nor the refund check.
                gdprPopup.SetActive(false);
                SetPlayActive(true);
            }
        }

        else
        {
            fluryAnalitic.SetActive(true);

            Debug.Log("Kochava start Initialize");

            kochavaAnalitic.SetActive(true);
            SetPlayActive(true);

            // Both callbacks are null; the coroutine runs on this view, so it stops if this object
            // is disabled or destroyed.
            StartCoroutine(refoundManager.checkRefunds(null, null));

        }

    }

    private void OnPlayButtonClick()
    {
        StartCoroutine(StartPlaying());
    }

    private System.Collections.IEnumerator StartPlaying()
    {
        // Loading starts 0.1 seconds after the click; repeated clicks each start their own
        // coroutine.
        yield return new WaitForSeconds(.1f);
        HDRoomRoot.LoadScene();
    }

    public void OnLoginClick()
    {
    }

    private void OnLoginComplete()
    {
        Debug.Log("OnLoginComplete");
    }

    private void OnLoadingSucceed()
    {
        if (gShroud != null && gShroud.gameObject != null)
        {
            gShroud.SetActive(false);
        }
    }

    private void OnLoadingFailed()
    {

        if (gShroud != null && gShroud.gameObject != null)
        {
            gShroud.SetActive(false);
        }
    }

    public void OnSettingsClicked()
    {
        if(isVisible)
        {
            HideSettings();
        }
        else
        {
            ShowSettings();
        }
    }

    private void ShowSettings()
    {
        toggleBGM.gameObject.SetActive(true);
        toggleSFX.gameObject.SetActive(true);

        Ease e = Ease.OutBack;
        AnimateButton(toggleBGM.gameObject, BGM_BTN_VIEW_POSITION, e); 
        AnimateButton(toggleSFX.gameObject, SFX_BTN_VIEW_POSITION, e);

        isVisible = true;
    }

    private void HideSettings()
    {
        // Deactivation waits for each tween to end, so the buttons visibly slide back first.
        TweenCallback onCompleteBGM = () => { toggleBGM.gameObject.SetActive(false); };
        TweenCallback onCompleteSFX = () => { toggleSFX.gameObject.SetActive(false); };

        Vector2 pos = Vector2.zero;
        Ease e = Ease.InBack;
        AnimateButton(toggleBGM.gameObject, pos, e, onCompleteBGM);
        AnimateButton(toggleSFX.gameObject, pos, e, onCompleteSFX);

        isVisible = false;
    }

    private void AnimateButton(GameObject gButton, Vector2 anchoredPos, Ease easeType, TweenCallback callback = null)
    {
        // Killing running tweens lets a quick second click reverse the motion instead of two
        // tweens fighting.
        gButton.transform.DOKill();
        Rect parentRect = gButton.transform.parent.GetComponent<RectTransform>().rect;
        Vector2 parentSize = parentRect.size;
        // Shifts from the parent's centre to its bottom-left corner: with a 400 by 300 parent, the
        // BGM target (135, 65) becomes (-65, -85), and hiding targets the corner (-200, -150),
        // provided the parent's pivot is centred.
        Vector2 pivot = anchoredPos + new Vector2(parentSize.x * -.5f, parentSize.y * -.5f);
        gButton.transform
            .DOLocalMove(pivot, .25f)
            .SetEase(easeType)
            .Play()
            .OnComplete(callback);
    }

    public void OnSFXButtonToggled()
    {
        if (toggleSFX.isOn)
        {
            AudioSFX.SetMuted(true);
        }
        else
        {
            AudioSFX.SetMuted(false);
        }
    }

    public void OnBGMButtonToggled()
    {
        if (toggleBGM.isOn)
        {
            AudioBGM.SetMuted(true);
        }
        else
        {
            AudioBGM.SetMuted(false);
        }
    }

    public void AcceptDataCollecting() {

        // Accept passes true and decline passes false; both mark the popup as shown, so InitGDPR
        // skips it next time.
        GDPRUtils.SetOPTOUTDataCollecting(true);
        GDPRUtils.SetGDPRShowed();

        gdprPopup.SetActive(false);
        SetPlayActive(true);
    }

    public void DeclineDataCollecting()
    {
        GDPRUtils.SetOPTOUTDataCollecting(false);
        GDPRUtils.SetGDPRShowed();

        gdprPopup.SetActive(false);
        SetPlayActive(true);
    }

    public void OnPrivacyAndTermUseAcceptClick()
    {
        GDPRUtils.SetPravicyAndTermAccepted();
        privacyAndTermUseAccept.SetActive(false);
        // InitGDPR runs again after acceptance, so outside the EU the analytics objects are
        // activated and another refund check starts, as they were in Start.
        InitGDPR();
    }

    public void OnPrivacyClicked()
    {
        Application.OpenURL("about:blank");
    }

    public void OnTermUseClicked()
    {
        Application.OpenURL("about:blank");
    }
}
