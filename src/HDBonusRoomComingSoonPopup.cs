/*
 * Shows a coming-soon popup with separate hour, minute and second fields. The fields count down
 * from HDBonusRoom's current span, read once in Awake, so HDBonusRoom.Instance must exist when the
 * popup wakes. SetRoom fills the caption and background from a RoomInventory.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public sealed class HDBonusRoomComingSoonPopup : PopupView {
    [SerializeField] private HDTextLocalization Caption;
    [SerializeField] private Image Background;
    [SerializeField] private TextMeshProUGUI timer_hh;
    [SerializeField] private TextMeshProUGUI timer_mm;
    [SerializeField] private TextMeshProUGUI timer_ss;

    protected override void Awake() {
        base.Awake();

        // The popup counts down its own copy of the span and does not follow later changes in
        // HDBonusRoom.
        var span = HDBonusRoom.Instance.GetComingSoonSpan();
        this.StartCoroutine(CoroutineTicking(span));
    }

    public void SetRoom(RoomInventory room) {
        if (room) {
            Caption?.SetText(room.subject, HDLocalization.Domain.MAIN);

            if (Background) {
                Background.sprite = room.roomListImage;
            }
        }
    }

    private IEnumerator CoroutineTicking(TimeSpan expired) {
        // A span under one second skips the loop and clears the fields at once.
        for (int ss = (int)expired.TotalSeconds; ss > 0; --ss) {
            if (ss > 0 || ss == 0) { // Чтобы ТОЧНО ВСЕГДА ставить НУЛЕВОЕ время
                // Minutes and seconds are both taken from ss-1. For example, ss=61
                // displays "00h 01m 00s".
                int mm = (ss - 1) / 60; // Округляем)
                timer_hh?.SetText(string.Format("{0:D2}h", mm / 60));
                timer_mm?.SetText(string.Format("{0:D2}m", mm % 60));
                timer_ss?.SetText(string.Format("{0:D2}s", (ss - 1) % 60)); // Округляем)
                yield return new WaitForSeconds(1f);
            }
        }
        timer_hh?.SetText(String.Empty);
        timer_mm?.SetText(string.Empty);
        timer_ss?.SetText(string.Empty);
    }

    public void OnOK() {
        this.Hide(null);
    }
}
