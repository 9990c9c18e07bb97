/*
 * One entry in the room list. Init fills its texts and background from a RoomInventory and
 * remembers the owning popup. SetUnlocked switches between the locked and open looks, and Unlock
 * animates the lock icon flying away before switching to the open state. The enter button asks the
 * popup to enter the room, but only while the room is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

[RequireComponent(typeof(RectTransform))]
public sealed class HDRoomListItemView : MonoBehaviour
{
	[SerializeField]
	private HDTextLocalization subject;

	[SerializeField]
	private HDTextLocalization description;

	[SerializeField]
	private Image backgroundImage;

	[SerializeField]
	private GameObject lockIcon;

	[SerializeField]
	private Button enterButton;

    [SerializeField]
    private HDTextLocalization HouseType;

    [SerializeField]
    private HDTextLocalization Location;


    private HDRoomListPopupView roomListPopupView;

	private RoomInventory roomInventory;

	/// <summary>
	/// Starts locked, so the enter click does nothing until SetUnlocked or Unlock runs.
	/// </summary>
	private bool roomIsLocked = true;

	/// <summary>
	/// The listener is added once here, so calling Init again does not add more listeners.
	/// </summary>
	void Awake()
    {
		if (enterButton != null)
		{
			enterButton.onClick.AddListener(OnClickEnter);
		}
    }

	public void Init(RoomInventory roomInventory, HDRoomListPopupView roomListPopupView)
	{
		this.roomInventory = roomInventory;
		this.roomListPopupView = roomListPopupView;

		// With a null inventory the references are still stored, but no text or image changes.
		if (roomInventory != null)
		{
			if (subject != null)
			{
				subject.SetText(roomInventory.subject, HDLocalization.Domain.MAIN);
			}
			if (backgroundImage)
			{
				backgroundImage.sprite = roomInventory.roomListImage;
			}
			if (description != null)
			{
				description.SetText(roomInventory.description, HDLocalization.Domain.MAIN);
			}

            if (HouseType != null)
            {
                HouseType.SetText(roomInventory.houseType, HDLocalization.Domain.MAIN);
            }
            if (Location != null)
            {
                Location.SetText(roomInventory.location, HDLocalization.Domain.MAIN);
            }
        }
	}

	public void SetUnlocked(bool value = true)
	{
		roomIsLocked = !value;
		// A locked item shows the lock, hides the enter button and greys the background.
		lockIcon.SetActive(roomIsLocked);
		enterButton.gameObject.SetActive(!roomIsLocked);
		backgroundImage.color = roomIsLocked ? Color.gray : Color.white;
	}

	void OnClickEnter()
    {
		if (roomListPopupView != null && !roomIsLocked)
		{
			roomListPopupView.EnterRoom(roomInventory);
		}
    }

	public void Unlock()
	{
		// Applies the locked look first, so the animation starts from it.
		lockIcon.SetActive(true);
		enterButton.gameObject.SetActive(false);
		backgroundImage.color = Color.gray;

		Vector3 start = lockIcon.transform.position;
		// The screen's bottom-left corner in world space gives the landing height, and x is set
		// 1000 units to the right of the lock.
		Vector3 end = Camera.main.ScreenToWorldPoint(Vector3.zero);
		end.x = start.x + 1000.0f;

		// The jump height is 1.1 times the drop from the lock to the landing point. The jump, the
		// lock's 20° tilt and the background's fade to white each take 0.5 s.
		DOTween.Sequence()
			.Append(lockIcon.transform.DOJump(end, (start.y - end.y) * 1.1f, 1, 0.5f)
				.SetEase(Ease.InSine)
				.OnComplete(
					delegate
					{
						// The unlocked state, with the enter button shown, is applied only after
						// the jump ends.
						SetUnlocked();
					}
				))
			.Join(lockIcon.transform.DOLocalRotate(Vector3.forward * 20, 0.5f)
				.SetEase(Ease.InSine))
			.Join(backgroundImage.DOColor(Color.white, 0.5f)
				.SetEase(Ease.InSine));
	}
}
