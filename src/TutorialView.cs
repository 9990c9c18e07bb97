using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match scene's scripted tutorial: a queue of steps shown one at a time on the grid shroud.
/// The shroud is active only while a step shows; hiding the last step finishes the tutorial.
/// </summary>
public sealed class TutorialView : MonoBehaviour
{
	[SerializeField] public TutorialShroudGrid tutorialShroudGrid;

	private GridView gridView;
	private List<TutorialData> tutorials = new List<TutorialData>();
	private TutorialData current;

	private void Awake()
	{
		tutorialShroudGrid.tutorialView = this;
		tutorialShroudGrid.gameObject.SetActive(false);
	}

	public void SetGrid(GridView gridView)
	{
		this.gridView = gridView;
	}

	public void addTutorial(List<TutorialData> dataList)
	{
		tutorials.AddRange(dataList);
	}

	public bool hasTutorial()
	{
		return tutorials.Count > 0;
	}

	/// <summary>
	/// Shows the next queued step: its holes, hint, arrow and button. Only a step without a board
	/// action lets a tap on the shroud move on.
	/// </summary>
	public void showTutorial()
	{
		if (tutorials.Count == 0)
			return;
		current = tutorials[0];
		tutorials.RemoveAt(0);

		// Activated first, so a shroud never shown before runs its Awake.
		tutorialShroudGrid.gameObject.SetActive(true);
		tutorialShroudGrid.image.raycastTarget = current.actionType == TutorialActionType.TAP_SCREEN || current.IsNotificationType();
		tutorialShroudGrid.ResetCenterInRect();
		foreach (Vector3 center in current.centerRects)
		{
			tutorialShroudGrid.AddCenterInRect((Vector2)center);
		}
		tutorialShroudGrid.UpdateHighlights(current.holeSize);
		tutorialShroudGrid.SetHintPosition(current.hintPos);
		tutorialShroudGrid.SetArrowPosition(current.arrowPos);
		tutorialShroudGrid.SetText(current.txtHint);
		tutorialShroudGrid.SetButtonText(current.txtButton);
	}

	public void hideTutorial()
	{
		tutorialShroudGrid.Hide();
	}

	public TutorialData getCurrentTutorialData()
	{
		return current;
	}

	/// <summary>
	/// Drops the steps still queued (the step's button skips the rest).
	/// </summary>
	public void resetData()
	{
		tutorials.Clear();
	}

	public void onFinish()
	{
		current = null;
	}

	/// <summary>
	/// A cell's centre in the shroud's own space, where the steps' holes and arrow are placed.
	/// </summary>
	public Vector3 ConvertToPosition(int row, int column)
	{
		return tutorialShroudGrid.transform.InverseTransformPoint(gridView.convertToPosition(row, column));
	}
}
