/*
 * Base class for step-based tutorials that show a bubble with text and a bouncing arrow for each
 * step. Steps pass through UpdatePlayerPrefsStep, which subclasses override to load or save
 * progress. SetStep stores the step, refreshes the view through UpdateState and reports the step
 * to the OnStep listener. The game object hides itself once IsComplete returns true, and step
 * changes are ignored while it is hidden, except during Invalidate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public abstract class HDRoomAndMapTutorial : MonoBehaviour
{
	[SerializeField]
	protected GameObject tutorialBubble;

	[SerializeField]
	private GameObject tutorialArrow;

	[SerializeField]
	private HDTextLocalization textInBubble;

	[SerializeField]
	private Transform[] arrowPositions;

	[SerializeField]
	private Vector3[] bubblePositions;

	/// <summary>
	/// Indexed by step in the default GetBubbleText; subclasses fill it in their constructors.
	/// </summary>
	protected List<string> bubbleTexts;

	public const int INITIAL_STEP = 0;

	protected int currentStep;

	private Action<int> onStep;

	/// <summary>
	/// Vertical offset added above each step's arrow anchor.
	/// </summary>
	protected float delta;

	/// <summary>
	/// Created once and left looping, so later arrow moves only shift the arrow's parent.
	/// </summary>
	private Tweener tutorialArrowTweener;

	public HDRoomAndMapTutorial() : base()
	{
		bubbleTexts = new List<string>();
	}

	private void Awake()
	{
		Invalidate();
	}

	/// <summary>
	/// Compares against the component's enabled flag, so repeating the current value does nothing.
	/// Disabling hides the game object, and re-enabling reloads the saved step, which can show it
	/// again.
	/// </summary>
	public virtual void SetEnabled(bool value = true)
	{
		if (enabled != value)
		{
			enabled = value;

			if (enabled)
			{
				Invalidate();
			}
			else
			{
				SetActive(false);
			}
		}
	}

	/// <summary>
	/// Lets SetStep run while the object is still hidden, so the first step can be applied and can
	/// activate it.
	/// </summary>
	private bool isInitializing = true;
	private void Invalidate()
	{
		isInitializing = true;
		// With no argument the base returns INITIAL_STEP, while subclasses return saved progress.
		int value = UpdatePlayerPrefsStep();
		SetStep(value);
		isInitializing = false;
	}

	protected virtual int UpdatePlayerPrefsStep(int? value = null)
	{
		return INITIAL_STEP;
	}

	/// <summary>
	/// By default any step above 0 counts as done, so a tutorial that keeps this rule has a single
	/// step.
	/// </summary>
	protected virtual bool IsComplete()
	{
		return currentStep > 0;
	}

	protected virtual void UpdateState()
	{
		// A finished tutorial deactivates its game object. An active one places the arrow and
		// bubble for the current step and skips any index outside their arrays.
		var active = !IsComplete();
		SetActive(active);

		if (active)
		{
			SetCurrentStepArrow();

			if (currentStep >= 0 && currentStep < bubblePositions.Length)
			{
				SetBubblePositon(bubblePositions[currentStep]);
			}

			textInBubble.SetText(GetBubbleText(currentStep), HDLocalization.Domain.MAIN);
		}
	}

	protected virtual void SetBubblePositon(Vector3 newBubblePosition)
	{
		tutorialBubble.transform.localPosition = newBubblePosition;
	}

	private void GoToNextStep()
	{
		if (!IsComplete())
		{
			SetStep(currentStep + 1);
		}
	}

	public void SetStep(int step)
	{
		// Ignored while the object is hidden, unless Invalidate is running. The step passes
		// through UpdatePlayerPrefsStep, so a subclass can save it before it becomes current.
		if (GetActive() || isInitializing)
		{
			currentStep = UpdatePlayerPrefsStep(step);
			UpdateState();

			if (onStep != null)
			{
				onStep(currentStep);
			}
		}
	}

	public int GetStep()
	{
		return currentStep;
	}

	public void PassStep(int passedStep)
	{
		if (GetActive())
		{
			// Sets the step directly and then advances from it, so passing step 1 stores step 2.
			// If the passed step already counts as complete, it is kept without being saved.
			currentStep = passedStep;
			GoToNextStep();
		}
	}

	public void OnClick()
	{
		GoToNextStep();
	}

	/// <summary>
	/// Toggles the object only when its state actually differs.
	/// </summary>
	private void SetActive(bool value = true)
	{
		if (gameObject.activeSelf != value)
		{
			gameObject.SetActive(value);
		}
	}

	public bool GetActive()
	{
		return gameObject.activeSelf;
	}

	public void OnStep(Action<int> action)
	{
		onStep = action;
	}

	protected void SetCurrentStepArrow()
	{
		if (currentStep >= 0 && currentStep < arrowPositions.Length)
		{
			Transform arrowPosition = arrowPositions[currentStep];
			if (arrowPosition != null)
			{
				// Only x and y of the anchor are used, so z becomes 0.
				SetArrowPosition(new Vector3(arrowPosition.position.x, arrowPosition.position.y + delta));
			}
		}
	}

	protected void SetArrowPosition(Vector3 value)
	{
		if (tutorialArrow != null)
		{
			tutorialArrow.transform.parent.position = value;

			if (tutorialArrowTweener == null)
			{
				// Punches the arrow 40 units up over 2 s with a single vibration and loops without
				// end.
				tutorialArrowTweener = tutorialArrow.transform.DOPunchPosition(Vector3.up * 40.0f, 2.0f, 1).SetLoops(-1);
			}
		}
	}

	protected void SetArrowRotation(float forwardAngle = 0)
	{
		if (tutorialArrow != null)
		{
			tutorialArrow.transform.parent.rotation = Quaternion.Euler(Vector3.forward * forwardAngle);
		}
	}

	protected virtual string GetBubbleText(int step)
	{
		// Reads currentStep rather than the step argument, and returns an empty string for any
		// step outside the list.
		if (currentStep < 0 || currentStep >= bubbleTexts.Count)
		{
			return string.Empty;
		}

		return bubbleTexts[currentStep];
	}
}
