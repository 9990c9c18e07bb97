/*
 * Level-complete popup. Setters fill in the level number, coin reward, beans and remaining moves,
 * then Show starts an animation that turns each remaining move into a flying coin worth 5. Next
 * logs level-1 conversions, shows the loading screen and rolls the level back once the popup is
 * cancelled.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public sealed class LevelCompletedView : PopupView
{
	[Inject]
	public ModelInterface modelInterface { get; set; }

	[Inject]
	public ViewInterface viewInterface { get; set; }

	[Inject]
	public StatsManager statsManager { get; set; }

	[Inject]
	public FacebookManager facebookManager { get; set; }

	[SerializeField] private HDTextLocalization levelText;
	[SerializeField] private GameObject coins;
	[SerializeField] private TextMeshProUGUI coinsAmount;
	[SerializeField] private GameObject beans;
	[SerializeField] private TextMeshProUGUI beansAmount;
	private int levelNumber;

	public FriendScoreSectionView friendScoreSectionView;
	public GameObject gNextButton;
	public GameObject gShareButton;
	/// <summary>
	/// False until Show runs, so OnNext does nothing before the popup is shown.
	/// </summary>
	private bool canBeDismissed;
	FriendScoreView[] friendScoreViews;
	public GameObject gHeader;
	int levelCoinReward;
	int remainingMoves;
	public AudioSFX audioAddCoins;

    protected override void Start()
    {
		base.Start();
		// The header pops in 0.1 s after the shroud finishes fading in.
		HDShroudView.FadeIn(() =>
        {
			DOTween.Sequence().SetDelay(0.1f).Append(gHeader.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
		});
	}

    public override void Show(TweenCallback callback = null)
    {
		canBeDismissed = true;
		base.Show(callback);
		StartCoroutine(AnimateRewardForRemainingMoves());

		// Calls the static ShowInsert method of a Java class through Unity's Android bridge each
		// time the popup is shown.
		AndroidJavaObject javaClass = new AndroidJavaClass("com.lin.sdk.ad.AdManager");//创建java类
		javaClass.CallStatic("ShowInsert");
	}

	public void OnNext()
	{
		if (!canBeDismissed)
			return;

        if (levelNumber == 1)
        {
			statsManager.logConversion(StatsManager.StatsConversions.COLLECT_REWARD_1);
		}

		LoadingView.SetVisible(true);
		OnCancel(RollbackLevel);
    }
	public void OnQuit()
    {
    }

	public void RollbackLevel()
    {
		modelInterface.rollbackLevel();
	}

    public void SetLevel(int value)
    {
        levelNumber = value;
		// The text is passed as a format plus the number to the localization component.
		levelText.SetText("Level {0}", levelNumber);

        if (levelNumber == 1)
        {
			statsManager.logConversion(StatsManager.StatsConversions.FINISH_LEVEL_1);
		}
    }

    public void SetLevelReward(int value)
    {
        levelCoinReward = value;
        coinsAmount.text = levelCoinReward.ToString();
    }

	/// <summary>
	/// Goes through SetLevelReward so the stored total and its label stay in step.
	/// </summary>
	void AddCoins(int value)
	{
		SetLevelReward(levelCoinReward + value);
	}

    public void SetRemainingMoves(int value)
    {
        remainingMoves = value;
    }

    public void SetBeans(int value)
    {
        // A zero count hides the beans row, though its label is still written.
        beans.SetActive(value > 0);
        beansAmount.text = value.ToString();
    }

    IEnumerator AnimateRewardForRemainingMoves()
    {
		yield return new WaitForSeconds(OPENING_DURATION * 1.5f);
		audioAddCoins.PlaySound();

		// The delay per coin is 0.5/sqrt(moves), so the whole run lasts 0.5*sqrt(moves) s. For
		// example, 16 moves give 0.125 s per coin and 2 s in all. With zero moves the loop never
		// runs.
		var nextCoinDelay = 0.5f / Mathf.Sqrt(remainingMoves);

		while (remainingMoves > 0)
        {
			// Each coin adds 5 to the shown reward when its flight ends, while the moves counter
			// drops at once.
			viewInterface.StartCoinFlight(coins.transform.position, () => AddCoins(5));
			viewInterface.onPlayerMovesChanged(--remainingMoves, false);
			yield return new WaitForSeconds(nextCoinDelay);
		}
		yield return null;
    }
}
