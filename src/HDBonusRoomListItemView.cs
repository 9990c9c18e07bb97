/*
 * Shows one room in the room list, with a badge for its state, an enter button and, for the room
 * that is coming soon, a live countdown. Init supplies the room and the owning list popup. Start
 * waits until Init has set the room, then TickingComingSoon polls HDBonusRoom's static Progress
 * and span once a second and redraws the state on every pass.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public sealed class HDBonusRoomListItemView : MonoBehaviour {
    [SerializeField] private HDTextLocalization subject;
    [SerializeField] private Image background;
    [SerializeField] private Button enterButton;

    [SerializeField] private GameObject ComingSoonState;
    [SerializeField] private GameObject ActiveState;
    [SerializeField] private GameObject ExpiredState;
    [SerializeField] private GameObject CompleteState;

    [SerializeField] private GameObject ComingSoonCountdown;
    [SerializeField] private TextMeshProUGUI ComingSoonCountdownTimer;

    /// <summary>
    /// Обратная ссылка наверх, чтобы при selectRoom был Update
    /// </summary>
    private HDRoomListPopupView roomListPopupView;
    private RoomInventory roomInventory;

    private void Awake() {
        enterButton?.onClick.AddListener(this.OnClickEnter);
    }

    private IEnumerator Start() {
        yield return new WaitUntil(() => this.roomInventory != null);
        this.StartCoroutine(this.TickingComingSoon());
    }

    public void Init(RoomInventory roomInventory, HDRoomListPopupView roomListPopupView) {
        this.roomInventory = roomInventory;
        this.roomListPopupView = roomListPopupView;

        if (roomInventory != null) {
            subject?.SetText(roomInventory.subject, HDLocalization.Domain.MAIN);
            if (background != null) {
                background.sprite = roomInventory.roomListImage;
            }
        }

        this.InvalidateState();
    }

    /// <summary>
    /// While comingSoonIsTicking is true, the countdown replaces the UNKNOWN and EXPIRED badges. A
    /// room that is neither enterable nor counting down gets a gray background.
    /// </summary>
    private void InvalidateState(bool comingSoonIsTicking = false) {
        if (roomInventory != null) {
            var state = HDRoomRoot.GetRoomState(roomInventory.name);
            ComingSoonCountdown?.SetActive(comingSoonIsTicking);
            ComingSoonState?.SetActive(!comingSoonIsTicking && state == RoomState.UNKNOWN);
            ExpiredState?.SetActive(!comingSoonIsTicking && state == RoomState.EXPIRED);
            ActiveState?.SetActive(state == RoomState.ACTIVE);
            CompleteState?.SetActive(state == RoomState.COMPLETE);

            bool enterButtonIsActive = state == RoomState.COMPLETE || state == RoomState.ACTIVE;
            this.enterButton.gameObject.SetActive(enterButtonIsActive);

            if (enterButtonIsActive || comingSoonIsTicking) {
                background.color = Color.white;
            } else {
                background.color = Color.gray;
            }
        }
    }

    /// <summary>
    /// The state is refreshed first, so a room that is no longer ACTIVE or COMPLETE is not entered.
    /// </summary>
    private void OnClickEnter() {
        if (roomListPopupView != null) {
            this.InvalidateState();
            if (enterButton.IsActive()) {
                roomListPopupView.EnterRoom(roomInventory);
            }
        }
    }

    private IEnumerator TickingComingSoon() {
        while (true) {
            bool enable = false;

            // Only the room that HDBonusRoom names as its current coming-soon room shows the
            // countdown.
            if (
                BonusRoomProgress.COMING_SOON == HDBonusRoom.Progress &&
                HDBonusRoom.Instance.CurrentRoomName == this.roomInventory.name
            ) {
                var span = HDBonusRoom.Instance.GetComingSoonSpan();
                int ss = (int)span.TotalSeconds;
                // Uses ss-1 like the popup. For example, 90061 s gives mm 1501, which is over a
                // day, so the text reads "01d 01h 00s".
                int mm = (ss - 1) / 60; // Округляем)
                if (ss > 0) {
                    this.ComingSoonCountdownTimer.SetText(
                        mm > (24 * 60) ?
                            string.Format("{0:D2}d {1:D2}h {2:D2}s", mm / (24 * 60), (mm % (24 * 60)) / 60, (ss - 1) % 60) :
                            string.Format("{0:D2}h {1:D2}m {2:D2}s", mm / 60, mm % 60, (ss - 1) % 60)
                        );
                    enable = true;
                }
            }

            // Runs on every pass, so the badges follow state changes made elsewhere within about a
            // second.
            this.InvalidateState(enable);

            yield return new WaitForSeconds(1f);
        }
    }
}
