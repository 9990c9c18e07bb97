/// <summary>
/// Observable with the single state NONE; SetState stores it and calls Notify, so each call acts
/// only as a notification.
/// </summary>
public sealed class TutorialSubject : ObservationSubject
{
    public enum State
    {
        NONE
    }

    State state;

    public TutorialSubject()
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
