using System;
using System.Collections;

/// <summary>
/// The current time for the bonus-room schedule, in UTC. No network time server is reached from
/// here, so the machine's own clock stands in; callers treat DateTime.MinValue as "no time".
/// </summary>
public static class InternetTime
{
    /// <summary>
    /// For `yield return` in a coroutine: the callback gets the time before the coroutine goes on.
    /// </summary>
    public static IEnumerator RequestTime(Action<DateTime> callback)
    {
        callback?.Invoke(DateTime.UtcNow);
        yield break;
    }
}
