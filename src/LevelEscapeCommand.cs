/*
 * Leaving a level costs the player one life unless the infinite-life timer exists and is still
 * active.
 */
using System;

public sealed class LevelEscapeCommand {
    [Inject]
    public Player player { get; set; }

    public void Execute()
    {
        DateTime? raw = TimerUtils.GetTimerExpired("infinite-life-expired");
        if (!raw.HasValue || !TimerUtils.getTimerIsActive(raw.Value, "infinite-life-expired"))
        {
            player.DecreaseLife();
        }
    }
}
