using System;
using UnityEngine;

/// <summary>
/// Expiry timers kept in PlayerPrefs by key, stored like HDBonusRoom's expiry: DateTime.ToBinary
/// as text under the key, plus the seconds left last seen under key + LEFT_SUFFIX, which catches a
/// clock set back.
/// </summary>
public static class TimerUtils
{
    private const string LEFT_SUFFIX = "-left";

    /// <summary>
    /// Null when no timer is stored under the key.
    /// </summary>
    public static DateTime? GetTimerExpired(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return null;
        }
        return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(key)));
    }

    public static void SetTimerExpired(DateTime expired, string key)
    {
        PlayerPrefs.SetString(key, expired.ToBinary().ToString());
        PlayerPrefs.SetInt(key + LEFT_SUFFIX, SecondsLeft(expired));
    }

    /// <summary>
    /// Active while the expiry is ahead and no more time is left than was last seen: a clock set
    /// back ends the timer, as in HDBonusRoom.InvalidateActiveRoom.
    /// </summary>
    public static bool getTimerIsActive(DateTime expired, string key)
    {
        int seconds = SecondsLeft(expired);
        int left = PlayerPrefs.GetInt(key + LEFT_SUFFIX, seconds);
        if (seconds <= left)
        {
            PlayerPrefs.SetInt(key + LEFT_SUFFIX, seconds);
            left = seconds;
        }
        return seconds > 0 && seconds <= left;
    }

    /// <summary>
    /// Seconds until the stored expiry; 0 when none is stored or it has passed.
    /// </summary>
    public static int GetTimerExpiredTimeLeft(string key)
    {
        DateTime? expired = GetTimerExpired(key);
        return expired.HasValue ? Math.Max(0, SecondsLeft(expired.Value)) : 0;
    }

    /// <summary>
    /// Adds minutes to a running timer; a missing or expired one starts again from now.
    /// </summary>
    public static void AddTimeToTimer(int minutes, string key)
    {
        DateTime now = DateTime.Now;
        DateTime? expired = GetTimerExpired(key);
        DateTime from = expired.HasValue && expired.Value > now ? expired.Value : now;
        SetTimerExpired(from.AddMinutes(minutes), key);
    }

    /// <summary>
    /// True when more than the given hours have passed since the time.
    /// </summary>
    public static bool checkTimeDeltaIsGretterVal(DateTime time, int hours)
    {
        return (DateTime.Now - time).TotalHours > hours;
    }

    private static int SecondsLeft(DateTime expired)
    {
        return (int)(expired - DateTime.Now).TotalSeconds;
    }
}
