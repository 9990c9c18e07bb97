/*
 * One-step hint bubble, driven by the tutorial base class, that tells the player they lack coins
 * or coupons. OK disables the hint and then runs any onOK handlers wired in the inspector; close
 * only disables it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class HDLevelPlayHint : HDRoomAndMapTutorial
{
	[SerializeField]
	private UnityEvent onOK;

	public HDLevelPlayHint() : base()
	{
		// Places the arrow 300 units above its anchor.
		delta = 300.0f;
	}

	public void OnButtonOkClick()
	{
		SetEnabled(false);

		// The event fires only when at least one persistent listener is set in the inspector, so
		// listeners added only from code will not run.
		if (onOK != null && onOK.GetPersistentEventCount() > 0)
		{
			onOK.Invoke();
		}
	}

	public void OnButtonCloseClick()
	{
		SetEnabled(false);
	}

	protected override void SetBubblePositon(Vector3 newBubblePosition)
	{
		// Starts the bubble far off to the left and slides it into place with an overshoot.
		tutorialBubble.transform.position = Vector3.left * 3000.0f;
		tutorialBubble.transform.DOLocalMove(newBubblePosition, 0.5f).SetEase(Ease.OutBack);
	}

	protected override string GetBubbleText(int step)
	{
		// The text depends only on the kind of room; the step argument is ignored.
		if (!HDRoomRoot.instance.IsBonusRoom())
		{
			return "Not enough coins. Beat design levels to earn more coins!";
		}

		return "Not enough coupons. Beat design levels to earn more coupons!";
	}
}
