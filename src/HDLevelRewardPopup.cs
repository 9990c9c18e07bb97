/*
 * Popup that lists a level gift's gem and prebooster rewards. SetLevelReward must come before
 * Show, which reads the gift without a null check. OK claims the gift through HDRoomRoot and then
 * hides the popup.
 */
using TMPro;
using UnityEngine;

public sealed class HDLevelRewardPopup : PopupView
{
	[SerializeField]
	private TextMeshProUGUI description;

	[SerializeField]
	private GameObject gemsReward;

	[SerializeField]
	private TextMeshProUGUI gemsRewardAmount;

	[SerializeField]
	private GameObject boostersReward;

	[SerializeField]
	private TextMeshProUGUI boostersRewardAmount;

	private LevelGift levelReward;

	public void SetLevelReward(LevelGift theLevelReward)
	{
		levelReward = theLevelReward;
	}

	public override void Show(DG.Tweening.TweenCallback callback = null)
	{
		if (gemsReward != null)
		{
			// Each reward row is shown only for a positive amount, and its label reads as a plus
			// sign followed by the amount, e.g. 25 gems become "+25".
			gemsReward.SetActive(levelReward.reward.gemAmount > 0);
			if (levelReward.reward.gemAmount > 0 && gemsRewardAmount != null)
			{
				gemsRewardAmount.text = string.Format("+{0}", levelReward.reward.gemAmount);
			}
		}

		if (boostersReward != null)
		{
			boostersReward.SetActive(levelReward.reward.preboosterAmount > 0);
			if (levelReward.reward.preboosterAmount > 0 && boostersRewardAmount != null)
			{
				boostersRewardAmount.text = string.Format("+{0}", levelReward.reward.preboosterAmount);
			}
		}

		base.Show(callback);
	}

	public void OnOK()
	{
		// The claim is skipped when no room root exists, but the popup still hides.
		if (HDRoomRoot.instance != null)
		{
			HDRoomRoot.instance.ClaimLevelReward(levelReward);
		}

		Hide(null);
	}
}
