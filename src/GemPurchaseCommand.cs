/*
 * Credits a gem purchase: it adds the item's gems, grants any bundled boosters, closes the current
 * popup, shows the gem congratulation popup with the same item data and saves. Unlike the booster
 * and life purchases, it checks no balance.
 */
using UnityEngine;

public sealed class GemPurchaseCommand
{
    [Inject] public Player player { get; set; }
    [Inject] public PopupGemPurchaseCongratsCommand popupGemPurchaseCongratsCommand { get; set; }
    [Inject] public PopupDismissCommand popupDismissCommand { get; set; }
    [Inject] public PlayerLifeTimer playerLifeTimer { get; set; }
    [Inject] public DatabaseManager databaseManager { get; set; }


    public void Execute(GemItemData data)
    {
        player.Gems += data.amount;

        // A null booster list means gems only, and an empty list also grants nothing extra.
        if(data.boosters != null)
        {
            for(int i = 0; i < data.boosters.Count; i++)
            {
                player.IncreaseBoosterAsset(data.boosters[i].boosterType, data.boosters[i].boosterAmount);
            }
        }

        popupDismissCommand.Execute();
        popupGemPurchaseCongratsCommand.Open(data);
        databaseManager.SaveSelfData();
    }
}
