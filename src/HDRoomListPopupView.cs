/*
 * Builds and shows a popup with two scrolling room lists, a numbered main list and a bonus list,
 * and lets the player enter a room from either. Awake fills both lists from room inventories and
 * then starts the main-list coroutine. That coroutine centers the scroll view on the player's
 * current room and, the first time the next locked room is seen, animates its unlock. Unlock state
 * comes from the player's last completed room plus a per-room PlayerPrefs flag written here.
 * Entering a room or cancelling hands control back to the room root, and sliding in or out toggles
 * the shared shroud.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class HDRoomListPopupView : PopupView
{
    /// <summary>
    /// Prefix of the PlayerPrefs key, followed by the room number; room 4 gives the key
    /// unlocking-room-viewed-4.
    /// </summary>
    private const string UNLOCKING_ROOM_VIEWED = "unlocking-room-viewed-";
    [Inject]
    public Player player { get; set; }

    [SerializeField]
    private ScrollRect ScrollRect1;
    [SerializeField]
    private RectTransform ViewPort1;
    [SerializeField]
    private GameObject ListItemPrefab1;
    [SerializeField]
    private RectTransform comingSoonBanner1;

    [SerializeField]
    private ScrollRect ScrollRect2;
    [SerializeField]
    private RectTransform ViewPort2;
    [SerializeField]
    private GameObject ListItemPrefab2;
    [SerializeField]
    private RectTransform comingSoonBanner2;

    [SerializeField]
    private Image Toggle;

    private IList<HDRoomListItemView> listItemViews1 = new List<HDRoomListItemView>();
    private IList<HDBonusRoomListItemView> listItemViews2 = new List<HDBonusRoomListItemView>();
    /// <summary>
    /// Set while building the main list and cleared by the opening coroutine once used, so the
    /// centering runs only once per build.
    /// </summary>
    private RectTransform mainRoomToSnap;
    /// <summary>
    /// Non-null only when the room after the last completed one is shown for the first time; the
    /// coroutine animates it and then clears it.
    /// </summary>
    private HDRoomListItemView mainRoomToUnlock;

    /// <summary>
    /// A null room is ignored; otherwise the popup hides first, and the room is loaded and the room
    /// UI shown in the hide callback, after the popup has slid away.
    /// </summary>
    public void EnterRoom(RoomInventory room)
    {
        if (room != null)
        {
            Hide(delegate
            {
                if (HDRoomRoot.instance != null)
                {
                    HDRoomRoot.instance.LoadRoom(room.name);
                    HDRoomRoot.instance.ShowUI();
                }
            });
        }
    }

    /// <summary>
    /// Both lists must exist before the opening coroutine runs, since it centers items inside the
    /// main list's content.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        BuildMainRoomList();
        BuildBonusRoomList();
        OpenMainRoomList();
    }

    private void BuildMainRoomList()
    {
        // Rooms numbered up to this value count as unlocked; for example with 3, rooms 1 to 3 are
        // unlocked and room 4 is the one waiting to be unlocked.
        int unlockedRoomNumber = player.GetLastCompleteRoom();
        mainRoomToSnap = null;
        mainRoomToUnlock = null;
        int siblingIndex = 0;
        // Room numbers run from 1 to 11; a number with no inventory gets no item, and siblingIndex
        // only advances for created items, so the list has no gaps.
        for (int number = 1; number <= 11; number++)
        {
            var roomDefinition = HDRoomRoot.LoadRoomInventory(number);
            if (roomDefinition != null)
            {
                var gameObject = Instantiate(ListItemPrefab1, ScrollRect1.content);
                if (gameObject != null)
                {
                    gameObject.transform.SetSiblingIndex(siblingIndex);
                    siblingIndex++;

                    var listItemView = gameObject.GetComponent<HDRoomListItemView>();
                    if (listItemView != null)
                    {
                        listItemView.Init(roomDefinition, this);
                        var unlocked = number <= unlockedRoomNumber;
                        if (number == 1)
                        {
                            // The first room is always unlocked
                            unlocked = true;
                            SetUnlockingRoomViewed(number);
                        }
                        else if (number == unlockedRoomNumber + 1)
                        {
                            // This is the room that the player must unlock (that is, the last room unlocked)
                            // Determine whether it is the first time the player opens this room list
                            if (GetUnlockingRoomViewed(number))
                            {
                                // The player has opened the room list before this time
                                unlocked = true;
                            }
                            else
                            {
                                // This is the first time the player opens the room list
                                // Take note of this unlocking item to animate it in the OpeningMainRoomList coroutine
                                mainRoomToUnlock = listItemView;
                                SetUnlockingRoomViewed(number);
                            }
                        }

                        listItemView.SetUnlocked(unlocked);
                        listItemViews1.Add(listItemView);
                    }

                    // Only the first item matching the player's current room is kept as the snap
                    // target; for room 11 the coming-soon banner is used instead of the item
                    // itself.
                    if (mainRoomToSnap == null && number == player.CurrentRoomNumber)
                    {
                        mainRoomToSnap = number == 11 ? comingSoonBanner1 : gameObject.GetComponent<RectTransform>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only if the check returns true for every room from 1 to 10, stopping at the
    /// first false; room 11 is not checked.
    /// </summary>
    public static bool AllRoomsCompletedButLast()
    {
        bool result = false;
        for (int i = 1; i < 11; i++)
        {
            result = HDRoomRoot.InvalidateRoomComplete(i);
            if (!result) 
            {
                return false;
            }
        }
        return result;
    }

    IEnumerator OpeningMainRoomList()
    {
        ScrollRect1.gameObject.SetActive(true);
        ScrollRect2.gameObject.SetActive(false);
        // fillOrigin 0 marks the main list as selected on the toggle image; OpenBonusRoomList sets
        // 1.
        Toggle.fillOrigin = 0;

        // Unity's object-to-bool conversion treats a destroyed view as false, the same as null.
        if (mainRoomToUnlock)
        {
            // With an unlock pending, the view is centered one item past the snap target, and
            // after 0.7 seconds the pending room plays its unlock; both references are then
            // cleared, so a later run does nothing.
            CenterToItem(mainRoomToSnap, true);
            mainRoomToSnap = null;

            yield return new WaitForSeconds(0.7f);

            mainRoomToUnlock.Unlock();
            mainRoomToUnlock = null;
        }
        else if (mainRoomToSnap)
        {
            CenterToItem(mainRoomToSnap, false);
            mainRoomToSnap = null;
        }
    }

    /// <summary>
    /// Maps the item's sibling index to a horizontal normalized position by dividing by the
    /// content's child count, then adds fixed offsets. For example with 12 children, index 2 gives
    /// 2/12 - 0.008 ≈ 0.159 and index 5 gives 5/12 + 0.028 ≈ 0.445; indices 0, 1, 3 and 11 or above
    /// get no offset.
    /// </summary>
    public void CenterToItem(RectTransform obj, bool isUnlock)
    {
        float index = obj.transform.GetSiblingIndex();
        if (isUnlock) index++;

        float pos = index / ScrollRect1.content.transform.childCount;

        if ((int)index == 2)
            pos -= .008f;
        else if ((int)index > 3 && (int)index < 11)
            pos += .014f * (index - 3);

        ScrollRect1.horizontalNormalizedPosition = pos;
    }

    private void EnsureVisible(RectTransform target)
    {
        if (target != null && ViewPort1 != null && ScrollRect1.content != null)
        {
            Vector2 viewportSize = ViewPort1.rect.size * 0.5f;
            Vector2 listSize = ScrollRect1.content.rect.size;

            Vector3 TargetCenter = ScrollRect1.content.InverseTransformPoint(target.position);
            TargetCenter += new Vector3(target.rect.size.x, target.rect.size.y) * 0.5f;

            Vector2 normalizedPosition = new Vector2(Mathf.Clamp01(TargetCenter.x / (listSize.x - viewportSize.x)), 1.0f - Mathf.Clamp01(TargetCenter.y / -(listSize.y - viewportSize.y)));

            Vector2 listSizeDelta = new Vector2((viewportSize.x / listSize.x), (viewportSize.y / listSize.y));

            normalizedPosition.x -= (1.0f - normalizedPosition.x) * listSizeDelta.x;
            normalizedPosition.y += normalizedPosition.y * listSizeDelta.y;

            normalizedPosition.x = Mathf.Clamp01(normalizedPosition.x);
            normalizedPosition.y = Mathf.Clamp01(normalizedPosition.y);

            ScrollRect1.normalizedPosition = normalizedPosition;
        }
    }

    /// <summary>
    /// The room UI is shown before the base cancel runs.
    /// </summary>
    public override void OnCancel()
    {
        HDRoomRoot.instance.ShowUI();
        base.OnCancel();
    }

    public void OpenMainRoomList()
    {
        StartCoroutine(OpeningMainRoomList());
    }

    /// <summary>
    /// Switches the visible list without rebuilding it; the main-list centering does not run here.
    /// </summary>
    public void OpenBonusRoomList()
    {
        ScrollRect2.gameObject.SetActive(true);
        ScrollRect1.gameObject.SetActive(false);
        Toggle.fillOrigin = 1;
    }

    private void BuildBonusRoomList()
    {
        int siblingIndex = 0;
        // siblingIndex is captured by the delegate, so items keep the order in which ForEachRoom
        // reports names.
        HDBonusRoom.ForEachRoom(delegate (string roomName)
        {
            var roomDefinition = HDRoomRoot.LoadRoomInventory(roomName);
            if (roomDefinition != null)
            {
                var gameObject = Instantiate(ListItemPrefab2, ScrollRect2.content);
                if (gameObject != null)
                {
                    gameObject.transform.SetSiblingIndex(siblingIndex++);

                    // Bonus items get no locked state; they are only initialized and tracked.
                    var bonusRoomListItemView = gameObject.GetComponent<HDBonusRoomListItemView>();
                    if (bonusRoomListItemView != null)
                    {
                        bonusRoomListItemView.Init(roomDefinition, this);
                        listItemViews2.Add(bonusRoomListItemView);
                    }
                }
            }
        });
    }

    private void SetUnlockingRoomViewed(int roomNumber, bool value = true)
    {
        // Stored as 1 or 0; GetUnlockingRoomViewed treats a missing key as not viewed.
        PlayerPrefs.SetInt(UNLOCKING_ROOM_VIEWED + roomNumber.ToString(), value ? 1 : 0);
    }

    private bool GetUnlockingRoomViewed(int roomNumber)
    {
        return PlayerPrefs.GetInt(UNLOCKING_ROOM_VIEWED + roomNumber.ToString(), 0) != 0 ? true : false;
    }

    protected override void SlideIn(Vector3 endPosition, float duration, Ease easeType, TweenCallback callback)
    {
        // The shroud is shown before the slide starts, and SlideOut hides it again.
        HDRoomShroud.Instance.SetVisible(true);

        base.transform.DOLocalMove(endPosition, duration, false).SetEase(easeType).OnComplete(callback);
    }

    protected override void SlideOut(Vector3 toPos, float duration, Ease easeType, TweenCallback callback = null)
    {
        // isDestroying makes repeat calls during or after the slide do nothing, so only one tween
        // and one Destroy happen.
        if (!isDestroying)
        {
            isDestroying = true;

            base.transform.DOLocalMove(toPos, duration, false).SetEase(easeType).OnComplete(() =>
            {
                HDRoomShroud.Instance.SetVisible(false);
                // Destroy is deferred until the end of the frame, so the callback still runs
                // afterward.
                Destroy(gameObject);
                callback?.Invoke();
            });
        }
    }
}
