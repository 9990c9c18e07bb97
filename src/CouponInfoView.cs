/*
 * A popup whose event button enters the bonus room and then closes the popup.
 */
using DG.Tweening;
using UnityEngine;

public class CouponInfoView : PopupView
{
	public override void OnCancel(TweenCallback callback)
	{
		base.OnCancel(callback);
	}

	public void OnGoToEvent()
	{
		HDBonusRoom.Instance.EnterBonusRoom();

		base.OnCancel(null);
	}
	
}
