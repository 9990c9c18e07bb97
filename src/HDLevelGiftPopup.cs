/*
 * Popup for a level gift. Show picks the locked or the openable gift box by comparing the player's
 * last played level with the gift's target level, writes the reward amounts and starts an idle
 * wobble on each box. OnOpen plays the Spine "open" animation and starts a coroutine that reveals
 * the reward panel and flies each visible reward icon out of the box along a curved path. The
 * claim button appears after a fixed wait, and OnClaimReward hands the gift to HDRoomRoot once the
 * popup has hidden. SetLevelReward must be called before Show, because Show reads levelGift
 * without a null check.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using Spine;

public sealed class HDLevelGiftPopup : PopupView
{
	/// <summary>
	/// Seconds each reward icon takes to grow and travel from the box to its slot.
	/// </summary>
	private const float FLIGHT_DURATION = 1.0f;

	[SerializeField]
	private GameObject UnqualifiedGift;

	[SerializeField]
	private GameObject QualifiedGift;

	[SerializeField]
	private GameObject Reward;

	[SerializeField]
	private HDTextLocalization objective;

	[SerializeField]
	private SkeletonGraphic UnqualifiedBox;

	[SerializeField]
	private SkeletonGraphic QualifiedBox;

	[SerializeField]
	private ParticleSystem Confetti;

	[SerializeField]
	private GameObject BoxOpenButton;

	[SerializeField]
	private GameObject RewardClaimButton;

	[SerializeField]
	private GameObject RewardRaysCircle;

	/// <summary>
	/// Set by SetLevelReward and read by Show and OnClaimReward.
	/// </summary>
	private LevelGift levelGift;

	[Inject]
	public Player player
	{
		get;
		set;
	}

	[SerializeField]
	private HDRewardItem gem;

	[SerializeField]
	private HDRewardItem prebooster;

    [SerializeField]
    private HDRewardItem hammer;

    [SerializeField]
    private HDRewardItem brush;

    public void SetLevelReward(LevelGift theLevelGift)
	{
		levelGift = theLevelGift;

	}

	public override void Show(TweenCallback callback = null)
	{
		// Exactly one of the two gift states is active. For example, a last played level of 4 with
		// a target of 5 shows the unqualified gift, and 5 or more shows the qualified one.
		UnqualifiedGift.SetActive(player.LastPlayedLevelNumber < levelGift.targetLevel);
		QualifiedGift.SetActive(player.LastPlayedLevelNumber >= levelGift.targetLevel);

		// The reward panel stays hidden until the box is opened.
		Reward.SetActive(false);

		objective.SetText("Reach level {0} to open gift!", levelGift.targetLevel);

		if (UnqualifiedBox != null)
		{
			// Rocks the box to +5°, across to -5°, then back to 0 over 16 seconds in all, and
			// repeats without end; the sequence is not stored in any field.
			DOTween.Sequence()
				.Append(UnqualifiedBox.transform.DOLocalRotate(Vector3.forward * 5, 4))
				.Append(UnqualifiedBox.transform.DOLocalRotate(Vector3.back * 5, 8))
				.Append(UnqualifiedBox.transform.DOLocalRotate(Vector3.zero, 4))
				.SetEase(Ease.Linear)
				.SetLoops(-1);
		}
		if (QualifiedBox != null)
		{
			DOTween.Sequence()
				.Append(QualifiedBox.transform.DOLocalRotate(Vector3.forward * 5, 4))
				.Append(QualifiedBox.transform.DOLocalRotate(Vector3.back * 5, 8))
				.Append(QualifiedBox.transform.DOLocalRotate(Vector3.zero, 4))
				.SetEase(Ease.Linear)
				.SetLoops(-1);
		}

		// Each reward slot gets its amount from the gift; ShowRewardAmount skips slots that have
		// no reference.
		ShowRewardAmount(gem, levelGift.reward.gemAmount);
		ShowRewardAmount(prebooster, levelGift.reward.preboosterAmount);
        ShowRewardAmount(hammer, levelGift.reward.hammerAmount);
        ShowRewardAmount(brush, levelGift.reward.brushAmount);

        base.Show(callback);
	}

	public void OnOpen()
	{
		if (QualifiedBox != null)
		{
			// Hides the open button so the open animation cannot be started a second time.
			BoxOpenButton.SetActive(false);

			// The animation plays on track 0 without looping. If no track entry comes back,
			// neither the completion handler nor the reward coroutine starts.
			TrackEntry te = QualifiedBox.AnimationState.SetAnimation(0, "open", false);
			if (te != null)
			{
				// When the open animation ends, the box is removed and the rays behind the rewards
				// are shown.
				te.Complete += delegate (TrackEntry a)
				{
					QualifiedGift.SetActive(false);
					RewardRaysCircle.SetActive(true);
				};
				// The coroutine starts together with the open animation, not after it; the reward
				// flights wait on their own delays rather than on the animation's completion.
				StartCoroutine(OnBoxOpening());
			}
		}
	}

	private IEnumerator OnBoxOpening()
	{
		// The rays are hidden here and reappear only from the animation's Complete handler.
		RewardRaysCircle.SetActive(false);
		RewardClaimButton.SetActive(false);
		Reward.SetActive(true);

		// The items are collected after Reward is activated, so the activeInHierarchy checks below
		// reflect what is actually visible.
		HDRewardItem[] items = Reward.GetComponentsInChildren<HDRewardItem>();
		if (items != null && items.Length > 0)
		{
			Vector3 flightStartPosition = QualifiedBox.transform.position;
			List<Transform> rewardFlyers = new List<Transform>();
			Transform flyer;
			foreach (HDRewardItem item in items)
			{
				if (item != null && item.gameObject.activeInHierarchy)
				{
					// The first child of each reward item is the icon that flies; it is shrunk to
					// zero so it grows during its flight.
					flyer = item.transform.GetChild(0);
					if (flyer != null && flyer.gameObject.activeInHierarchy)
					{
						flyer.localScale = Vector3.zero;
						rewardFlyers.Add(flyer);
					}
				}
			}
			items = null;

			// Waits one frame after the panel is activated before the icons' positions are read as
			// flight targets.
			yield return new WaitForEndOfFrame();

            // Flights are staggered: the first starts after 1.5 s, the next after 1.65 s, then 1.8
            // s, and so on.
            float delay = 1.5f;
			Vector3 endPosition;
			foreach (Transform rewardFlyer in rewardFlyers)
			{
				// The icon's current position is its slot in the panel; FlyRewardItem moves it to
				// the box and then flies it back here.
				endPosition = rewardFlyer.position;

				FlyRewardItem(rewardFlyer, flightStartPosition, endPosition, delay);
				delay += 0.15f;
			}
			rewardFlyers = null;

            // The 2.5 s wait matches the end of the first flight (1.5 s delay plus 1 s); later
            // staggered icons may still be flying when the claim button appears.
            yield return new WaitForSeconds(2.5f);

            RewardClaimButton.SetActive(true);
		}
	}

	private void FlyRewardItem(Transform item, Vector3 startPosition, Vector3 endPosition, float delay = 0.0f)
	{
		if (item != null && item.gameObject.activeInHierarchy)
		{
			item.position = startPosition;

			// The control point sits halfway in x between start and end and 1300 units above the
			// start, so the Catmull-Rom path arcs upward. For example, a start x of 0 and an end x
			// of 400 give a control x of 200.
			Vector3 controlPoint = new Vector3(endPosition.x + (startPosition.x - endPosition.x) / 2.0f, startPosition.y + 1300.0f, endPosition.z);

			// Scaling and path movement run together over the same second, after the delay, and
			// the whole sequence is eased with OutSine.
			DOTween.Sequence()
				.Append(item.DOScale(Vector3.one, FLIGHT_DURATION))
				.Join(item.DOPath(new Vector3[] { startPosition, controlPoint, endPosition }, FLIGHT_DURATION, PathType.CatmullRom, PathMode.Full3D))
				.SetEase(Ease.OutSine)
				.PrependInterval(delay);
		}
	}

	public void OnClaimReward()
	{
		// The claim is passed to HDRoomRoot only when the hide transition calls back.
		Hide(delegate
		{
            HDRoomRoot.instance.ClaimLevelReward(levelGift);
        });
	}

	public void OnPlay()
	{
		// Level play starts through HDRoomRoot after the popup has hidden.
		Hide(HDRoomRoot.instance.OnLevelPlayClick);
	}

	/// <summary>
	/// Slots left unassigned in the inspector are skipped.
	/// </summary>
	private void ShowRewardAmount(HDRewardItem item, int amount)
	{
		if (item != null)
		{
			item.SetAmount(amount);
		}
	}
}
