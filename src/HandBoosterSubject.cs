/// <summary>
/// Holds the observable state of a hand booster. SetBoosterType stores the booster type and target
/// cell, then sets ENTER. Every SetState call notifies observers, even when the state is unchanged,
/// and observers read GetState, GetBoosterType and GetTargetCell while handling that notification.
/// </summary>
public class HandBoosterSubject : ObservationSubject
{
	public enum State
	{
		NONE = 0,
		
		ENTER = 1,
		
		EXIT = 2,
	}

	//--- A TTRIBUTES ------------------------------------------------
	
	private State state;
	
	private BoosterType boosterType;
	
	private CellRC targetCell;

	//--- M ETHODS ---------------------------------------------------
	
	public HandBoosterSubject()
	{
		state = State.NONE;
		
		boosterType = BoosterType.NONE;
		
		this.targetCell = CellRC.Undefined;
	}
	
	public State GetState()
	{
		return state;
	}
	
	public void SetState(State newState)
	{
		state = newState;
		
		Notify();
	}
	
	public BoosterType GetBoosterType()
	{
		return boosterType;
	}
	
	public void SetBoosterType(BoosterType boosterType, CellRC targetCell)
	{
		this.boosterType = boosterType;
		
		this.targetCell = targetCell;
		
		this.SetState(State.ENTER);
	}
	
	public CellRC GetTargetCell()
	{
		return this.targetCell;
	}
}
