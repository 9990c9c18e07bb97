/// <summary>
/// One-step hint of room 1 that points the player to a second item once the first is bought. It
/// stays hidden until Show; its button (OnClick) passes the step and hides it.
/// </summary>
public sealed class HDStuffSelectionSecond : HDRoomAndMapTutorial
{
	public HDStuffSelectionSecond() : base()
	{
		bubbleTexts.Add("Well done! Now pick the next item to decorate your room!");
		delta = 20;
	}

	/// <summary>
	/// Without a step given (at start-up) the hint counts as already passed, so it starts hidden.
	/// </summary>
	protected override int UpdatePlayerPrefsStep(int? value = null)
	{
		return value ?? INITIAL_STEP + 1;
	}

	public void Show()
	{
		enabled = true;
		currentStep = INITIAL_STEP;
		UpdateState();
	}
}
