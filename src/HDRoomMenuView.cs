/*
 * Extends the game menu view with a version label, a rate-us button and a language button. The
 * label is filled once on Start, all three optional objects follow the menu's visibility, and the
 * language button opens the language-select popup through the injected popup command.
 */
using TMPro;
using UnityEngine;

public sealed class HDRoomMenuView : GameMenuView
{
    [Inject]
    public PopupCommand popup { get; set; }

    [SerializeField]
    private TextMeshProUGUI versionText = null;
    [SerializeField]
    private GameObject RateUsButton = null;
    [SerializeField]
    private GameObject LangButton = null;

    protected override void Start()
    {
        base.Start();
        if (versionText != null)
        {
            versionText.SetText("hc1.3.11.2g");
        }
    }

    /// <summary>
    /// Each object is checked for null so an unassigned field is skipped, and the base class is
    /// updated last.
    /// </summary>
    protected override void SetVisible(bool value = true)
    {
        if (value)
        {
            if (versionText != null)
            {
                versionText.gameObject.SetActive(true);
            }
            if (RateUsButton != null)
            {
                RateUsButton.SetActive(true);
            }
            if (LangButton != null)
            {
                LangButton.SetActive(true);
            }
        }
        else
        {
            if (versionText != null)
            {
                versionText.gameObject.SetActive(false);
            }
            if (RateUsButton != null)
            {
                RateUsButton.SetActive(false);
            }
            if (LangButton != null)
            {
                LangButton.SetActive(false);
            }
        }

        base.SetVisible(value);
    }

    public void OnLang()
    {
        popup.Open(PopupType.HD_LANG_SELECT, null);
    }
}
