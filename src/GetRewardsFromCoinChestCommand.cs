/*
 * Opens a coin chest. It draws three distinct slots out of ten, applies each slot's reward to the
 * player and saves. It returns the drawn slot indices so the caller can show them.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class GetRewardsFromCoinChestCommand
{
    [Inject] public Player player { get; set; }
    [Inject] public PlayerLifeTimer playerLifeTimer { get; set; }
	[Inject] public DatabaseManager databaseManager { get; set; }

    public List<int> Execute()
    {		
		var lootIndices = new List<int>();

        // Draws repeat until three different values are collected. Random.Range with int bounds
        // excludes the maximum, so values run 0 to 9.
        while (lootIndices.Count < 3)
		{
			var lootIndex = Random.Range(0, 10);

			if(!lootIndices.Contains(lootIndex))
				lootIndices.Add(lootIndex);
		}

		var gems = 0;

		for (var i = 0; i < lootIndices.Count; i++)
		{
			var lootIndex = lootIndices[i];

		
			// Slots 5 and 7 match no branch and add nothing; e.g. drawing 0, 2 and 5 yields 3 + 15
			// = 18 gems.
			if (lootIndex == 0)
			{
				gems += 3;
			}
			else if (lootIndex == 1)
			{
				player.IncreaseBoosterAsset(BoosterType.HUMMER);
			}
			else if (lootIndex == 2)
			{
				gems += 15;
			}
			else if (lootIndex == 3)
			{
				player.IncreaseBoosterAsset(BoosterType.BRUSH);
			}
			else if (lootIndex == 4)
			{
				gems += 5;
			}
			else if (lootIndex == 6)
			{
				gems += 7;
			}
			else if (lootIndex == 8)
			{
				gems += 10;
			}
			else if (lootIndex == 9)
			{
				player.IncreaseBoosterAsset(BoosterType.PRE_LEVEL_STRIPE_BOMBS);
			}					
		}

        // Gems are summed during the loop and added once, just before the single save.
        player.Gems += gems;
		databaseManager.SaveSelfData();

        return lootIndices;
    }
}
