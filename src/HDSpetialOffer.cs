/*
 * Shows a special-offer tag with a countdown when the given level is above 18 and the offer status
 * is below 1. CheckSPAvailable reads a stored expiry under the sp-one-expired key and creates or
 * extends it when needed. It then shows the object and restarts the countdown coroutine, opening
 * the offer popup when a new period begins. The coroutine rewrites the timer text every second
 * until the expiry passes, then clears it.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class HDSpetialOffer : MonoBehaviour
{
    public static bool IsEnabled { get; private set; } = false;

    [SerializeField] private TextMeshProUGUI InfiniteLifeTimer = null;

    private Coroutine coroutineActive;

    public bool CheckSPAvailable(int level)
    {
        if (level > 18 && Player.GetSPStatus() < 1)
        {
            // Only one countdown runs at a time; the previous coroutine is stopped before any new
            // one starts.
            if (coroutineActive != null) StopCoroutine(coroutineActive);

            var timer = TimerUtils.GetTimerExpired("sp-one-expired");
            if (timer != null)
            {
                if (TimerUtils.getTimerIsActive((DateTime)timer, "sp-one-expired"))
                {
                    gameObject.SetActive(true);

                    coroutineActive = StartCoroutine(CoroutineTicking((DateTime)timer));
                }
                else if (TimerUtils.checkTimeDeltaIsGretterVal((DateTime)timer, 48))
                {
                    // The stored time is no longer active but the delta check against 48 passed,
                    // so a new period is added, re-read and counted down, and the offer popup
                    // opens.
                    TimerUtils.AddTimeToTimer(4320, "sp-one-expired");
                    timer = TimerUtils.GetTimerExpired("sp-one-expired");

                    gameObject.SetActive(true);

                    coroutineActive = StartCoroutine(CoroutineTicking((DateTime)timer));

                    ClickTag();
                }
                else
                {
                    gameObject.SetActive(false);

                    return false;
                }
            }
            else
            {
                // With no stored timer, a first period ends 4320 minutes, three days, from now.
                var dt = DateTime.Now.AddMinutes(4320d);
                TimerUtils.SetTimerExpired(dt, "sp-one-expired");

                gameObject.SetActive(true);

                coroutineActive = StartCoroutine(CoroutineTicking(dt));

                ClickTag();
            }
        }
        else
        {
            gameObject.SetActive(false);
        }

        return true;
    }

    public void ShowHide()
    {
        gameObject.SetActive(true);
    }

    public void ClickTag()
    {
        HDRoomRoot.instance.ShowSPPopup();
    }

    IEnumerator CoroutineTicking(DateTime expired)
    {
        int ss = 1;
        while (ss > 0)
        {
            ss = (int)(expired - DateTime.Now).TotalSeconds + 1;
            if (ss > 0 || ss == 0)
            {
                // Minutes and seconds are both taken from ss-1. For example, ss = 3661 gives
                // mm = 61, shown as "01h 01m 00s".
                int mm = (ss - 1) / 60;
                InfiniteLifeTimer?.SetText(string.Format("{0:D2}h {1:D2}m {2:D2}s", mm / 60, mm % 60, (ss - 1) % 60));
                yield return new WaitForSeconds(1);
            }
        }
        InfiniteLifeTimer?.SetText(string.Empty);
    }
}
