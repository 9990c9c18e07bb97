/// <summary>
/// Copies the player's held count of a booster type into its HandBoosterAssets entry; types without
/// an entry are ignored.
/// </summary>
public sealed class HandBoosterSyncCommand : MatchGameCommand {
    [Inject]
    public HandBoosterAssets handBoosterAssets { get; set; }

    public void Execute(BoosterType handBoosterType)
    {
        if (!handBoosterAssets.ContainsKey(handBoosterType))
            return;

        int amount=0;
        player.HasBoosterAsset(handBoosterType, out amount);
        handBoosterAssets[handBoosterType].setAmount(amount);
    }
}
