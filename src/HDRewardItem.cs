/*
 * Shows a reward amount, or hides the whole item when the amount is zero or negative.
 */
using UnityEngine;
using TMPro;

public sealed class HDRewardItem : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI Amount;

    public void SetAmount(int value) {
        gameObject.SetActive(value > 0);
        if (Amount != null && value > 0) {
            Amount.SetText(value.ToString());
        }
    }
}
