/*
 * Label for a level gift: SelLevelGift keeps the gift and writes its target level into the text as
 * "Lv. N".
 */
using TMPro;
using UnityEngine;

public sealed class HDLevelGiftBox : MonoBehaviour {
    private const string TARGET_LEVEL_MSG_ID = "Lv. {0}";

    [SerializeField]
    private TextMeshProUGUI targetLevel;

    private LevelGift levelGift;

    public void SelLevelGift(LevelGift theLevelGift) {
        this.levelGift = theLevelGift;
        targetLevel.SetText(string.Format(TARGET_LEVEL_MSG_ID, this.levelGift.targetLevel));
    }
}
