using strange.extensions.injector.api;

/// <summary>
/// Touches on the board. BeginTouch says whether the touched piece may be held (for a swap or a
/// tap); EndTouch, on release over the same piece, fires the selected hand booster on it, or else
/// fires the piece when it is a booster, which is a turn and uses a move. Both answer false when
/// nothing happened.
/// </summary>
public sealed class ElementTouchCommand : UserTurnCommand
{
	[Inject] public IInjectionBinder injectionBinder { get; set; }
	[Inject] public HandBoosterSelection handBoosterSelection { get; set; }
	[Inject] public HandBoosterAssets handBoosterAssets { get; set; }
	[Inject] public HandBoosterSubject handBoosterSubject { get; set; }

	public bool BeginTouch(Token token, CellRC cell)
	{
		IElement element = grid.getElement(token);
		if (element == null || !grid.ContainsElement(element) || !grid.IsEnabled())
			return false;

		viewInterface.onElementSelectedSpecial(token);

		if (viewInterface.isTutorialActivated() && !IsTutorialTarget(element))
			return false;
		if (!handBoosterSelection.IsEmpty)
			return true;
		return element.IsPassive() && element.Layer == ElementLayer.TOP && (element is IElementMovable || element is IBoostable);
	}

	public bool EndTouch(Token token, CellRC cell)
	{
		IElement element = grid.getElement(token);
		if (element == null || !grid.ContainsElement(element) || !grid.IsEnabled() || element.IsActive())
			return false;

		bool tutorialActivated = viewInterface.isTutorialActivated();
		if (tutorialActivated && !(IsTutorialTarget(element) && viewInterface.getCurrentTutorialData().IsTapType()))
			return false;

		bool done = handBoosterSelection.IsEmpty ? FireBooster(element) : FireHandBooster(element, cell);
		if (done && tutorialActivated)
		{
			TutorialData tutorial = viewInterface.getCurrentTutorialData();
			if (tutorial.callBack != null)
				tutorial.callBack();
			viewInterface.hideTutorial();
		}
		return done;
	}

	private bool FireBooster(IElement element)
	{
		IBoostable booster = element as IBoostable;
		if (booster == null || player.Moves <= 0)
			return false;

		// Keeps the mechanics for the turn; they act when the grid releases them.
		base.Execute();
		player.turnAttemptCount++;
		levelLogService.logBoosterActivationByTap(booster);
		// Active while it fires, as a hit booster is, so that its command clears it.
		element.SetElementActive();
		booster.activate();
		SetPlayerTurnDone();
		return true;
	}

	/// <summary>
	/// Uses up one of the selected hand booster when its command takes the tap, then clears the
	/// selection. A hand booster costs no move.
	/// </summary>
	private bool FireHandBooster(IElement element, CellRC cell)
	{
		BoosterType boosterType = handBoosterSelection.Value;
		HandBoosterAsset asset = handBoosterAssets.Get(boosterType);
		IBoostable handBooster = asset == null ? null : injectionBinder.GetInstance<IHandBooster>(boosterType) as IBoostable;
		if (handBooster == null)
		{
			handBoosterSelection.clear();
			return false;
		}

		// A command that takes the tap raises ENTER (its view may answer EXIT at once); a refusal
		// leaves it at NONE.
		handBoosterSubject.SetState(HandBoosterSubject.State.NONE);
		handBooster.activate(element, grid.hasCell(cell) ? cell : (CellRC?)null);
		if (handBoosterSubject.GetState() == HandBoosterSubject.State.NONE)
			return false;

		levelLogService.logHeadBoosterHit(handBooster, element);
		player.DecreaseBoosterAsset(boosterType);
		asset.decrease();
		viewInterface.handBoosterChanged(boosterType, asset.Amount);
		handBoosterSelection.clear();
		return true;
	}

	private bool IsTutorialTarget(IElement element)
	{
		TutorialData tutorial = viewInterface.getCurrentTutorialData();
		return tutorial != null && !tutorial.IsNotificationType()
			&& (tutorial.targetableTokens.Contains(element.Token)
				|| element.RC == tutorial.targetElementCellRC1 || element.RC == tutorial.targetElementCellRC2);
	}
}
