using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TimerUtilsTests
{
    [Fact]
    public void TimerUtils_SetActiveTimeLeftExpired()
    {
        TestEngine.Start();
        const string key = "test-timer-expired";

        // none stored
        Assert.Null(TimerUtils.GetTimerExpired(key));
        Assert.Equal(0, TimerUtils.GetTimerExpiredTimeLeft(key));

        // set: stored, active, about ten minutes left; added minutes extend it
        DateTime expired = DateTime.Now.AddMinutes(10);
        TimerUtils.SetTimerExpired(expired, key);
        Assert.Equal(expired, TimerUtils.GetTimerExpired(key));
        Assert.True(TimerUtils.getTimerIsActive(expired, key));
        Assert.InRange(TimerUtils.GetTimerExpiredTimeLeft(key), 595, 600);
        TimerUtils.AddTimeToTimer(5, key);
        Assert.InRange(TimerUtils.GetTimerExpiredTimeLeft(key), 895, 900);

        // a clock set back (more time left than last seen) does not count as active
        Assert.False(TimerUtils.getTimerIsActive(TimerUtils.GetTimerExpired(key).Value.AddMinutes(30), key));

        // expired 50 hours ago: not active, nothing left, older than 48 h but not 72 h
        DateTime past = DateTime.Now.AddHours(-50);
        TimerUtils.SetTimerExpired(past, key);
        Assert.False(TimerUtils.getTimerIsActive(past, key));
        Assert.Equal(0, TimerUtils.GetTimerExpiredTimeLeft(key));
        Assert.True(TimerUtils.checkTimeDeltaIsGretterVal(past, 48));
        Assert.False(TimerUtils.checkTimeDeltaIsGretterVal(past, 72));

        // adding to an expired timer starts from now
        TimerUtils.AddTimeToTimer(60, key);
        Assert.InRange(TimerUtils.GetTimerExpiredTimeLeft(key), 3595, 3600);
    }
}
