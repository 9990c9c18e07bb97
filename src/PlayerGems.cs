/// <summary>
/// Observable gem count that keeps the prior value: SetAmount moves the old amount into
/// previousAmount, or sets both to the new amount when told not to save, then calls Notify.
/// </summary>
public sealed class PlayerGems : ObservationSubject
{
	private int amount;
	private int previousAmount;

	public PlayerGems()
	{
		this.amount = 0;
		this.previousAmount = 0;
	}

    public int GetPreviousAmount()
    {
        return this.previousAmount;
    }

    public int GetAmount()
    {
        return this.amount;
    }

    public void SetAmount(int newAmount, bool savePreviousAmount = true)
    {
        this.previousAmount = savePreviousAmount ? this.amount : newAmount;
        this.amount = newAmount;
        Notify();
    }

}
