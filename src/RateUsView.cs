/*
 * Two-step rating prompt. The first OnRateUs press relabels the buttons and swaps the girl for the
 * stars, and the second opens the rating through the utility and closes the popup.
 */
using UnityEngine;
using DG.Tweening;

public class RateUsView : PopupView {
    [SerializeField]
    private GameObject Girl;

    [SerializeField]
    private GameObject Stars;

    [SerializeField]
    private HDTextLocalization closeBtn;

    [SerializeField]
    private HDTextLocalization yesBtn;

    /// <summary>
    /// Stays true for the popup's life once set.
    /// </summary>
    private bool playerLike = false;

    public override void OnCancel(TweenCallback callback) {
        base.OnCancel(callback);
    }

    public void OnRateUs() {
        if (playerLike) {
            HDRateUsUtil.RateUsMe();
            OnCancel(null);
        } else {
            playerLike = true;
            closeBtn.SetText("Later");
            yesBtn.SetText("Rate Us");

            Girl.SetActive(false);
            Stars.SetActive(true);
        }
    }
}
