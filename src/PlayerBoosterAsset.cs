/// <summary>
/// Observable record of the latest booster change: SetAmount stores which booster type changed and
/// its new amount, then calls Notify. Before any call the type is NONE and the amount 0.
/// </summary>
public sealed class PlayerBoosterAsset : ObservationSubject
{
    private BoosterType boosterType;
    private int amount;

	public PlayerBoosterAsset()
	{
        this.boosterType = BoosterType.NONE;
		this.amount = 0;
	}

    public BoosterType GetBoosterType()
	{
        return this.boosterType;
	}

    public int GetAmount()
    {
        return this.amount;
    }

    public void SetAmount(int newAmount, BoosterType theChangedBooster)
    {
        this.boosterType = theChangedBooster;
        this.amount = newAmount;
        Notify();
    }
}
