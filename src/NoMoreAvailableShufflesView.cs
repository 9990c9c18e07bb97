/*
 * Popup shown when shuffles run out. Both buttons reopen the level detail popup, OK by hiding this
 * one and Close by cancelling it.
 */
using DG.Tweening;

public class NoMoreAvailableShufflesView : PopupView
{
    [Inject]
    public PopupCommand popupCommand { get; set; }

    public void OnOkay()
	{
		popupCommand.Open(PopupType.LEVEL_DETAIL_MATCH);
        Hide();
    }

    public void OnClose()
    {
        popupCommand.Open(PopupType.LEVEL_DETAIL_MATCH);
        OnCancel();
    }
}
