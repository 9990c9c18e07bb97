/// <summary>
/// Player's held count of one hand booster type. increase and decrease default to one and apply the
/// value as given. setAmount replaces the count.
/// </summary>
public class HandBoosterAsset : IPlayerAsset
{
    public int Amount { get; protected set; }
    public BoosterType HandBoosterType { get; protected set; }

    public HandBoosterAsset (int amount, BoosterType handBoosterType)
    {
        Amount = amount;
        HandBoosterType = handBoosterType;
    }

    public void increase (int value = 1)
    {
        Amount += value;
    }

    public void decrease (int value = 1)
    {
        Amount -= value;
    }

    public void setAmount (int value)
    {
        Amount = value;
    }
}
