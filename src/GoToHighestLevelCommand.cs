/*
 * Sets the current level to one past the number of scored levels; e.g. 12 scores gives level 13.
 */
using UnityEngine;

public sealed class GoToHighestLevelCommand
{
    [Inject] public Player player { get; set; }

    public void Execute()
    {
        player.LevelNumber = player.GetScoreList().Count + 1;
    }
}
