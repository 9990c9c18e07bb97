/*
 * Two-step room tutorial that first points at room progress and then at an earned bonus item. Its
 * step is saved in PlayerPrefs under a fixed key, so it resumes across sessions. Both steps show
 * an OK button, which advances past the current step and disables the tutorial until it is enabled
 * again. Reaching COMPLETE hides it, and Reset sets the saved step back to the start.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class HDRoomBonusStuffTutorial : HDRoomAndMapTutorial
{
	/// <summary>
	/// The values double as indices into bubbleTexts and into the base class's arrow and bubble
	/// arrays.
	/// </summary>
	public enum Step
	{
		ROOM_PROGRESS,
		BONUS_STUFF,
		COMPLETE
	}

	[SerializeField]
	private GameObject buttonOk;

	[SerializeField]
	private Image shroud;

	private const string TUTORIAL_STEP = "Room-Bonus-Stuff-Tutorial-Step";

	public HDRoomBonusStuffTutorial() : base()
	{
		// The texts are in the same order as ROOM_PROGRESS and BONUS_STUFF.
		bubbleTexts.Add("As you place decor items in the room, the room progress will increase. Start filling it to get bonus items!");
		bubbleTexts.Add("Nice, you just earned a bonus decor item! Let’s finish up the room and make your client happy!");

		delta = 20.0f;
	}

	public void SetStep(Step step)
	{
		SetStep((int)step);
	}

	public void PassStep(Step step)
	{
		PassStep((int)step);
	}

	public bool HasStep(HDRoomBonusStuffTutorial.Step step)
	{
		return currentStep == (int)step;
	}

	protected override bool IsComplete()
	{
		return currentStep == (int)HDRoomBonusStuffTutorial.Step.COMPLETE;
	}

	protected override int UpdatePlayerPrefsStep(int? value = null)
	{
		// The base value is replaced in both branches: passing a value saves it, and passing none
		// loads the saved step, or INITIAL_STEP if nothing is saved.
		int step = base.UpdatePlayerPrefsStep(value);
		if (value != null)
		{
			step = (int)value;
			PlayerPrefs.SetInt(TUTORIAL_STEP, step);
		}
		else
		{
			step = PlayerPrefs.GetInt(TUTORIAL_STEP, INITIAL_STEP);
		}

		return step;
	}

	protected override void UpdateState()
	{
		base.UpdateState();

		var angle = 0;
		// The arrow is turned 90° only for the room-progress step.
		if (GetActive() && GetStep() == (int)HDRoomBonusStuffTutorial.Step.ROOM_PROGRESS)
		{
			angle = 90;
		}
		SetArrowRotation(angle);

		if (buttonOk != null)
		{
			// True for both steps before COMPLETE; the shroud then follows whether the tutorial is
			// visible.
			var value = GetStep() == (int)HDRoomBonusStuffTutorial.Step.ROOM_PROGRESS || (int)HDRoomBonusStuffTutorial.Step.BONUS_STUFF == GetStep();
			buttonOk.SetActive(value);

			if (value)
			{
				if (shroud != null)
				{
					shroud.enabled = GetActive();
				}
			}
		}
	}

	public static void Reset()
	{
		PlayerPrefs.SetInt(TUTORIAL_STEP, INITIAL_STEP);
	}

	public void OnOK()
	{
		// Advances from the current step, so OK on ROOM_PROGRESS saves BONUS_STUFF, and OK on
		// BONUS_STUFF saves COMPLETE.
		PassStep(GetStep());
		SetEnabled(false);
	}
}
