/// <summary>
/// Spends gems on boosters. If the player can't afford the item, it opens the gem shop and stops.
/// Otherwise it deducts the gems, grants the boosters and stores the amount on the shop view. It
/// then logs the purchase, replaces the open popup with a congratulation popup and saves player
/// data.
/// </summary>
public sealed class BoosterPurchaseCommand
{
    [Inject] public Player player { get; set; }
    [Inject] public PopupCommand popupCommand { get; set; }
    [Inject] public PopupBoosterPurchaseCongratsCommand popupBoosterPurchaseCongratsCommand { get; set; }
    [Inject] public PopupDismissCommand popupDismissCommand { get; set; }
    [Inject] public StatsManager statsManager { get; set; }
    [Inject] public DatabaseManager databaseManager { get; set; }

    public void Execute(BoosterItemData data)
    {
        // A balance equal to the price is enough: with 10 gems, a 10-gem item goes through and
        // leaves 0.
        if (player.Gems < data.gemAmount)
        {
            popupCommand.Open(PopupType.GEM_SHOP);
            return;
        }

        player.Gems -= data.gemAmount;
        player.IncreaseBoosterAsset(data.boosterType, data.boosterAmount);


        BoosterShopView.boosterAmount = data.boosterAmount;

        statsManager.logPurchaseBoosters(player.LevelNumber, data.boosterType, data.boosterAmount, data.gemAmount);
        popupDismissCommand.Execute();
        popupBoosterPurchaseCongratsCommand.Open(data.boosterType, data.boosterAmount);
        databaseManager.SaveSelfData();
    }
}
