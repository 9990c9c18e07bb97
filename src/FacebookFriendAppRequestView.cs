/*
 * Shows one incoming friend request row. Init stores the request id, friend id and action type and
 * sets the icon and text; the caller later reads these back through the getters, together with
 * GetSelected, to decide which requests to act on. Rows start selected. OnSelect flips that state,
 * swaps the check marks and tweens the scale relative to the starting scale.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class FacebookFriendAppRequestView : MonoBehaviour
{
	/// <summary>
	/// Starts true, so every row counts as selected until the user taps it.
	/// </summary>
	private bool isSelected = true;
	private float startingScale = 1f;
	private string requestid = "";
	private string fbid = "";
    private ActionType actionType = ActionType.NONE;

	public Image avatar;

	public TextMeshProUGUI textDescription;

	public GameObject gIconLife;

    public GameObject gIconLetter;

	public GameObject gCheckSelected;

	public GameObject gCheckUnselected;

	public void Init(string requestid, string fbid, string fbname, Sprite sprite, ActionType actionType)
	{
		this.requestid = requestid;
		this.fbid = fbid;
		this.actionType = actionType;

        // Any action type other than these two leaves the icons and text as they were in the
        // prefab.
        if(actionType == ActionType.ASK_FOR_LIFE)
		{
            gIconLife.SetActive(false);
            gIconLetter.SetActive(true);
			textDescription.text = fbname + " needs help!\nSend a free life!";
		}
		else if(actionType == ActionType.SEND_LIFE)
		{
            gIconLife.SetActive(true);
            gIconLetter.SetActive(false);
			textDescription.text = fbname + " sent you a life!";
		}

		SetAvatar(sprite);
	}

	/// <summary>
	/// OnSelect scales relative to this value; for example, with f = 0.8 a deselected row shrinks
	/// to 0.76 and a reselected one returns to 0.8.
	/// </summary>
	public void SetStartingScale(float f)
	{
		startingScale = f;
		this.transform.localScale = Vector3.one * f;
	}

	public void OnSelect()
	{
		isSelected = !isSelected;

		if(isSelected)
		{
			gCheckSelected.SetActive(true);
			gCheckUnselected.SetActive(false);

			Sequence s = DOTween.Sequence();
			s.Append(this.transform.DOScale(1.0f * startingScale, .1f).SetEase(Ease.OutBack));
		}
		else
		{
			gCheckSelected.SetActive(false);
			gCheckUnselected.SetActive(true);

			Sequence s = DOTween.Sequence();
			s.Append(this.transform.DOScale(0.95f * startingScale, .1f).SetEase(Ease.OutSine));
		}
	}

	public void SetAvatar(Sprite sprite)
	{
		// A null sprite keeps whatever avatar is already shown.
		if(sprite != null)
		{
			avatar.sprite = sprite;
		}
	}

	public bool GetSelected()
	{
		return isSelected;
	}

	public string GetRequestID()
	{
		return requestid;
	}

	public string GetFacebookID()
	{
		return fbid;
	}

    public ActionType GetActionType()
    {
        return actionType;
    }
}
