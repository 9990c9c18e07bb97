/*
 * Popup that shows the current level and coin amount beside the ones about to be loaded, each set
 * through its own setter. The load button handler hides the popup and passes Hide the callback
 * stored by SetOnLoad.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public sealed class HDSyncRequestPopupView : PopupView
{
    [SerializeField]
    private TextMeshProUGUI CurrentLevelNumber;

    [SerializeField]
    private TextMeshProUGUI CurrentCoinsAmount;

    [SerializeField]
    private TextMeshProUGUI LoadingLevelNumber;

    [SerializeField]
    private TextMeshProUGUI LoadingCoinsAmount;

    private TweenCallback callbackOnLoad;

    public void SetCurrentLevel(int value)
    {
        CurrentLevelNumber.SetText(value.ToString());
    }

    public void SetCurrentCoinsAmount(int value)
    {
        CurrentCoinsAmount.SetText(value.ToString());
    }

    public void SetLoadingLevel(int value)
    {
        LoadingLevelNumber.SetText(value.ToString());
    }

    public void SetLoadingCoinsAmount(int value)
    {
        LoadingCoinsAmount.SetText(value.ToString());
    }

    public void SetOnLoad(TweenCallback callback)
    {
        // Replaces any earlier callback; if none was set, Hide receives null.
        this.callbackOnLoad = callback;
    }

    public void OnLoad()
    {
        Hide(callbackOnLoad);
    }
}
