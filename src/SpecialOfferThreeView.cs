/*
 * Special offer popup with a countdown to the expiry stored under "sp-three-expired". Awake reads
 * that time and starts a coroutine that rewrites the hour, minute and second labels once a second
 * until the time has passed, then blanks them. OnBuy closes through the parameterless OnCancel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using TMPro;

public class SpecialOfferThreeView : PopupView
{
    [SerializeField]
    TextMeshProUGUI timer_hh;

    [SerializeField]
    TextMeshProUGUI timer_mm;

    [SerializeField]
    TextMeshProUGUI timer_ss;

    protected override void Awake()
    {
        base.Awake();

        DateTime? expired = TimerUtils.GetTimerExpired("sp-three-expired");

        // The stored expiry must exist, because Value on a null DateTime? throws
        // InvalidOperationException.
        StartCoroutine(CoroutineTicking(expired.Value));
    }

    public override void OnCancel(TweenCallback callback)
    {
        base.OnCancel(callback);
    }


    public void OnBuy()
    {
        OnCancel();
    }

    IEnumerator CoroutineTicking(DateTime expired)
    {
        int ss = 1;

        while (ss > 0)
        {
            // The +1 rounds the remaining time up. With 3661.5 s left, ss is 3662 and the timer
            // shows 01h 01m 01s. The loop also runs at ss 0.
            ss = ( int ) ( expired - DateTime.Now ).TotalSeconds + 1; // for ceil
            if (ss > 0 || ss == 0)
            {
                // Minutes come from ss - 1, so a count of 3600 shows 00h 59m 59s rather than 01h
                // 00m 00s.
                int mm = ( ss - 1 ) / 60;
                timer_hh?.SetText(string.Format("{0:D2}h", ( mm / 60 )));
                timer_mm?.SetText(string.Format("{0:D2}m", ( mm % 60 )));
                timer_ss?.SetText(string.Format("{0:D2}s", ( ss - 1 ) % 60));
                yield return new WaitForSeconds(1);
            }
        }

        timer_hh?.SetText(string.Empty);
        timer_mm?.SetText(string.Empty);
        timer_ss?.SetText(string.Empty);
    }

}
