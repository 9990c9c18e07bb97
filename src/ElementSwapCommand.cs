using System;

/// <summary>
/// A swap asked for by the board view. Execute checks the swap and makes it in the model; the
/// view animates it and calls onSwapFinish, which fires a swapped booster, leaves the matches to
/// the grid-complete step and ends the turn.
/// </summary>
public sealed class ElementSwapCommand : UserTurnCommand
{
	/// <summary>
	/// False when nothing was swapped: a piece is missing, busy, not movable or not next to the
	/// other, a tutorial step asks for another swap, or the swap makes neither a match nor fires a
	/// booster (the view is then told it was refused and no move is used).
	/// </summary>
	public bool Execute(ElementSwapData data)
	{
		IElement origin = grid.getElement(data.origin);
		IElement destination = grid.getElement(data.destination);
		if (origin == null || destination == null || origin == destination || !grid.IsEnabled() || player.Moves <= 0)
			return false;
		if (!IsNeighbour(origin.RC, destination.RC) || origin.IsActive() || destination.IsActive())
			return false;

		if (!IsSwappable(origin) || !IsSwappable(destination))
		{
			viewInterface.onElementSwapRefusedSpecial(IsSwappable(origin) ? destination.Token : origin.Token);
			return false;
		}

		if (viewInterface.isTutorialActivated())
		{
			TutorialData tutorial = viewInterface.getCurrentTutorialData();
			if (tutorial == null || !tutorial.IsSwapType() || !IsTutorialSwap(tutorial, origin.RC, destination.RC))
				return false;
		}

		grid.swapElement(origin, destination);
		bool accepted = origin is IBoostable || destination is IBoostable || grid.HasMatches(origin) || grid.HasMatches(destination);

		ElementActivity activity = elementActivityList.Create(accepted ? "Swap" : "Swap Refused");
		origin.SetElementActive();
		destination.SetElementActive();
		activity.Add(origin);
		activity.Add(destination);

		if (!accepted)
		{
			grid.swapElement(origin, destination);
			viewInterface.onElementSwapRefused(data);
			return false;
		}

		// Keeps the mechanics for the turn; they act when the grid releases them.
		base.Execute();
		player.turnAttemptCount++;
		levelLogService.logElementSwap(origin, destination);
		viewInterface.onElementSwapped(data);
		return true;
	}

	public void onSwapFinish(ElementSwapData data)
	{
		IElement origin = grid.getElement(data.origin);
		IElement destination = grid.getElement(data.destination);

		if (viewInterface.isTutorialActivated())
		{
			TutorialData tutorial = viewInterface.getCurrentTutorialData();
			if (tutorial != null && tutorial.IsSwapType())
			{
				if (tutorial.callBack != null)
					tutorial.callBack();
				viewInterface.hideTutorial();
			}
		}

		// A swapped booster fires with the other piece as its activator; two boosters combine.
		IBoostable booster = origin as IBoostable ?? destination as IBoostable;
		if (booster != null)
		{
			// Swapped boosters are active while they fire, as hit ones are, so that their command clears them.
			foreach (IElement element in new[] { origin, destination })
				if (element is IBoostable && element.IsPassive())
					element.SetElementActive();
			booster.activate((object)booster == origin ? destination : origin);
		}

		SetPlayerTurnDone();
		// The matches the swap made are hit by the grid-complete step, which then refills.
		gridCompleteCommand.Execute();
	}

	private bool IsSwappable(IElement element)
	{
		return element is IElementMovable && element.Layer == ElementLayer.TOP && grid.ContainsElement(element);
	}

	private static bool IsNeighbour(CellRC a, CellRC b)
	{
		return Math.Abs(a.row - b.row) + Math.Abs(a.column - b.column) == 1;
	}

	private static bool IsTutorialSwap(TutorialData tutorial, CellRC a, CellRC b)
	{
		return (a == tutorial.targetElementCellRC1 && b == tutorial.targetElementCellRC2)
			|| (a == tutorial.targetElementCellRC2 && b == tutorial.targetElementCellRC1);
	}
}
