/*
 * Popup that shows the time left on infinite lives as mm:ss. Awake counts down to the stored
 * "infinite-life-expired" time when TimerUtils reports it active. When no time is stored, it
 * counts down to 60 minutes from now, and that fallback time is not saved.
 */
using System.Collections;
using System;
using UnityEngine;
using TMPro;

public sealed class HDInfiniteLifePopup : PopupView {
    [SerializeField] TextMeshProUGUI InfiniteLifeTimer;

    public void OnOK() {        
        base.StopCoroutine("CoroutineInfinitLifeTickingP");
        this.Hide();
    }

    protected override void Awake() {
        base.Awake ();
        var expired = TimerUtils.GetTimerExpired("infinite-life-expired");
        if (expired != null) {
            if (TimerUtils.getTimerIsActive (expired.Value, "infinite-life-expired")) {
                StartCoroutine(CoroutineInfinitLifeTickingP(expired.Value));
            }
        } else {
            var infinitLifeTimerMinutes = 60;
            DateTime timerEnds = System.DateTime.Now.AddMinutes(infinitLifeTimerMinutes);
            StartCoroutine(CoroutineInfinitLifeTickingP(timerEnds));
        }
    }

    private IEnumerator CoroutineInfinitLifeTickingP(DateTime expired) {
        var ss = 1;
        while (ss > 0) {
            // The +1 rounds up. For example, 125.4 s left gives 126, shown as "02:06".
            ss = (int)(expired - DateTime.Now).TotalSeconds + 1;
            if (ss > 0 || ss == 0) { // Чтобы ТОЧНО ВСЕГДА ставить НУЛЕВОЕ время
                InfiniteLifeTimer?.SetText(string.Format("{0:D2}:{1:D2}", ss / 60, ss % 60));
                yield return new WaitForSeconds(1f);
            }
        }

        InfiniteLifeTimer?.SetText(string.Empty);
    }
}
