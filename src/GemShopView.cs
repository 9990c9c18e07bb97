/*
 * Gem shop popup. It shows the player's gem total, scales itself to fill its parent's height and
 * can reveal extra items. Show(int) writes the total before the normal PopupView show. The "show
 * more" button hides itself, turns on each extra item and then scrolls the list to the bottom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public sealed class GemShopView : PopupView {
    public TextMeshProUGUI txtAmount;
    public GameObject gShowMore;
    public GameObject[] gExtraItems;
    public ScrollRect scrollRect;

    public void Show(int gemAmount) {
		txtAmount.text = gemAmount.ToString();
        Show();
    }

    public override void AdjustLayout() {
        RectTransform parentRect = transform.parent.GetComponent<RectTransform>();
        float gemShopParentWidth = parentRect.rect.width;
        float gemShopParentHeight = parentRect.rect.height;
        float gemShopWidth = GetComponent<RectTransform>().rect.width;
        float gemShopHeight = GetComponent<RectTransform>().rect.height;
        float m_scaleHeight = 1f;
        // The popup scales uniformly to fit its parent's height. For example, a parent 1920 high
        // and a shop 1600 high give a scale of 1.2. Width may then overflow or leave margins.
        m_scaleHeight = (gemShopParentHeight * 1f) / gemShopHeight;
        transform.localScale = Vector3.one * m_scaleHeight; // always fit height
        transform.localPosition = new Vector3(0,0,10);

    }



	public void OnShowMoreButtonClicked() {
		gShowMore.SetActive(false);
		for (int i=0; i < gExtraItems.Length; i++) {
            gExtraItems[i].SetActive(true);
		}
        SendMessage("ScrollToBottom");
	}

    IEnumerator ScrollToBottom() {
        // Waits one frame so the newly activated items are part of the scroll content before
        // scrolling.
        yield return null;
        // A vertical normalized position of 0 is the bottom of the ScrollRect. The tween moves
        // there over 0.2 seconds.
        DOTween.To(()=> scrollRect.verticalNormalizedPosition, x=> scrollRect.verticalNormalizedPosition = x, 0, 0.2f);
    }

}
