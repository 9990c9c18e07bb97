/*
 * Adds a booster type to, or removes it from, the player's pre-level booster list.
 */
using strange.extensions.context.api;

public sealed class PreLevelBoosterEnableCommand : RoomCoroutineAbstract
{
    [Inject]
    public Player player { get; set; }

    /// <summary>
    /// Because enable defaults to true, passing only the booster type adds it.
    /// </summary>
    public void Execute(BoosterType boosterType, bool enable = true)
    {
        if (enable)
        {
            player.AddToPreLevelBoosterList(boosterType);
        }
        else
        {
            player.RemoveFromPreLevelBoosterList(boosterType);
        }
    }
}
