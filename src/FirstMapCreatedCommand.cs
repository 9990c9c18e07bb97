/*
 * When the first map is created, a player with no recorded level scores is sent straight into
 * their current level.
 */
using UnityEngine;

public class FirstMapCreatedCommand : RoomCoroutineAbstract
{
	[Inject] public Player player { get; set; }
	[Inject] public LevelLoadCommand levelLoadCommand { get; set; }
	[Inject] public StatsManager statsManager { get; set; }

    public void Execute()
    {
		//tutorial
		if (player.GetScoreList().Count == 0)
		{
			levelLoadCommand.Execute(player.LevelNumber);
		}
    }
}
