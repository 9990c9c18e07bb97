/// <summary>
/// Observable life count, zero until SetCount stores a value and calls Notify.
/// </summary>
public sealed class PlayerLife : ObservationSubject {

	private int lifeCount;

	public PlayerLife(){}
    
    public int GetCount()
	{
		return this.lifeCount;
	}

	public void SetCount(int newLifeCount)
	{
		this.lifeCount = newLifeCount;
		Notify();
	}
}
