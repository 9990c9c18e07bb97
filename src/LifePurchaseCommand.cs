/*
 * Buys lives with gems. If the balance is below the price, it opens the gem shop. Otherwise it
 * adds the lives, deducts the price, closes the current popup, logs the purchase, shows the life
 * congratulation popup and saves player data.
 */
using UnityEngine;

public sealed class LifePurchaseCommand
{
    [Inject] public Player player { get; set; }
    [Inject] public PopupCommand popupCommand { get; set; }
    [Inject] public PopupLifePurchaseCongratsCommand popupLifePurchaseCongratsCommand { get; set; }
    [Inject] public PopupDismissCommand popupDismissCommand { get; set; }
    [Inject] public StatsManager statsManager { get; set; }
    [Inject] public DatabaseManager databaseManager { get; set; }

    public void Execute(int lifeAmount, int priceInGem)
    {
        // A balance equal to the price is enough, leaving 0 gems.
        if(player.Gems < priceInGem)
        {
            popupCommand.Open(PopupType.GEM_SHOP);
        }
        else
        {
            // Lives are added before gems are deducted.
            player.AddLife(lifeAmount, 0d);
            player.Gems -= priceInGem;

            popupDismissCommand.Execute();
            statsManager.logPurchaseLife(player.LevelNumber, lifeAmount, priceInGem);
            popupLifePurchaseCongratsCommand.Open(lifeAmount);
            databaseManager.SaveSelfData();
     
        }
       

    }
}
