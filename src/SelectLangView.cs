/*
 * Language picker whose toggles are named by locale code. Start turns on the toggle matching the
 * current locale, and OnLangSelect passes the active toggle's name to the localization update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

public class SelectLangView : PopupView
{
    [SerializeField]
    ToggleGroup toggleGroup;

    /// <summary>
    /// Null when no toggle in the group is on.
    /// </summary>
    public Toggle GetSelectedTougle => toggleGroup.ActiveToggles().FirstOrDefault();

    protected override void Start()
    {
        base.Start();
        SetCurrentLang();

    }

    public void OnLangSelect()
    {
        HDLocalization.UpdtaeLang(GetSelectedTougle.name.ToString());
    }

    void SetCurrentLang()
    {
        var localeCode = HDLocalization.GetCurrentLocale();
        foreach (Toggle t in toggleGroup.GetComponentsInChildren<Toggle>())
        {
            if (t.name.ToString().Equals(localeCode)) { t.isOn = true; return; }
        }
    }

    public override void OnCancel()
    {
        base.OnCancel();
    }

}
