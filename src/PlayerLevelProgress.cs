/// <summary>
/// Observable state that starts as NONE; SetState stores the new state and calls Notify even when
/// it is unchanged.
/// </summary>
public sealed class PlayerLevelProgress : ObservationSubject
{
    public enum State
    {
        NONE,
        CHANGE
    }

    State state;

    public PlayerLevelProgress()
	{
        this.state = State.NONE;
	}

    public State GetState()
	{
		return this.state;
	}

    public void SetState(State newState)
	{
        this.state = newState; // Changed process
		Notify();
	}

}
