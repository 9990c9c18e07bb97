/*
 * Room-complete popup. In Awake it shows the client avatar and one row per reward kind from
 * HDRoomRoot's room reward, then plays three confetti bursts in turn. OK claims the reward and
 * hides the popup, then either opens the room list or loads a room, depending on whether the room
 * was a bonus room.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public sealed class HDRoomCompletePopupView : PopupView
{
    [Inject]
    public Player player { get; set; }
    
	[SerializeField] private Image clientAvatar;
	[SerializeField] private GameObject gemReward;
	[SerializeField] private TextMeshProUGUI gemRewardAmount;
	[SerializeField] private GameObject preboosterReward;
	[SerializeField] private TextMeshProUGUI preboosterRewardAmount;
	[SerializeField] private GameObject hammerReward;
	[SerializeField] private TextMeshProUGUI hammerRewardAmount;
	[SerializeField] private GameObject brushReward;
	[SerializeField] private TextMeshProUGUI brushRewardAmount;
	[SerializeField] private ParticleSystem confetty1;
	[SerializeField] private ParticleSystem confetty2;
	[SerializeField] private ParticleSystem confetty3;
	private Reward reward;

    public void OnOK()
    {
		// Read before ClaimRoomReward, so the branch taken after hiding depends on the room as it
		// was when OK was pressed.
		bool roomListIsOpening = !HDRoomRoot.instance.IsBonusRoom();
		HDRoomRoot.instance.ClaimRoomReward();

		// The room list or room load is deferred to the hide callback, so it starts only after the
		// popup has finished hiding.
		Hide(() =>
		{
			if (roomListIsOpening)
			{
				HDRoomRoot.instance.ShowRoomList();
			}
			else
			{
				HDRoomRoot.instance.LoadRoom();
			}
		});
	}

    protected override void Awake()
    {
        base.Awake();

		// Without an HDRoomRoot instance no reward is read and the rows keep their prefab state,
		// but the confetti still runs.
		if (HDRoomRoot.instance != null)
		{
			if(clientAvatar != null)
            {
				clientAvatar.sprite = HDRoomRoot.instance.GetClientAvatar();
			}

			reward = HDRoomRoot.instance.GetRoomReward();
			// Each reward row is shown only for an amount above zero, and its label then reads
			// like "+5"; unassigned rows or labels are skipped.
			if (gemReward != null)
			{
				gemReward.SetActive(reward.gemAmount > 0);
				if (reward.gemAmount > 0 && gemRewardAmount != null)
				{
					gemRewardAmount.text = string.Format("+{0}", reward.gemAmount);
				}
			}

			if (preboosterReward != null)
			{
				preboosterReward.SetActive(reward.preboosterAmount > 0);
				if (reward.preboosterAmount > 0 && preboosterRewardAmount != null)
				{
					preboosterRewardAmount.text = string.Format("+{0}", reward.preboosterAmount);
				}
			}

			if (brushReward != null)
			{
				brushReward.SetActive(reward.brushAmount > 0);
				if (reward.brushAmount > 0 && brushRewardAmount != null)
				{
					brushRewardAmount.text = string.Format("+{0}", reward.brushAmount);
				}
			}

			if (hammerReward != null)
			{
				hammerReward.SetActive(reward.hammerAmount>0);
				if (reward.hammerAmount > 0 && hammerRewardAmount != null)
				{
					hammerRewardAmount.text = string.Format("+{0}", reward.hammerAmount);
				}
			}
		}
		StartCoroutine(playStartFX());
	}

	/// <summary>
	/// The bursts start 0.7 s, 0.9 s and 1.1 s after Awake.
	/// </summary>
	System.Collections.IEnumerator playStartFX()
    {
		yield return new WaitForSeconds(0.7f);
		confetty1?.Play(); 
		yield return new WaitForSeconds(0.2f);
		confetty2?.Play();
		yield return new WaitForSeconds(0.2f);
		confetty3?.Play();
	}

}
