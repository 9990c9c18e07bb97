/*
 * Forwards game-logic events to the scene's views. onPostConstruct looks up the grid, hand-booster
 * panel, moves, score and tutorial views once with FindObjectOfType, and each method then passes
 * its arguments to one of them, mostly GridView. These views must be in the scene when this object
 * is constructed, because they are not looked up again; LevelFailedView is the exception, and is
 * searched for on each replay dismissal.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using strange.extensions.context.api;

public sealed class ViewInterface
{
	private GridView gridView;
	private HDHandBoosterPanelView handBoosterPanelView;
	private PlayerMovesView playerMovesView;
	public PlayerScoreView playerScoreView;
	public TutorialView tutorialView;

	[PostConstruct]
	private void onPostConstruct()
	{
		// FindObjectOfType returns null when no active object of that type exists; a method that
		// forwards to a missing view then throws a NullReferenceException.
		gridView = GameObject.FindObjectOfType<GridView> ();
		handBoosterPanelView = GameObject.FindObjectOfType<HDHandBoosterPanelView> ();
		playerMovesView = GameObject.FindObjectOfType<PlayerMovesView> ();
		playerScoreView = GameObject.FindObjectOfType<PlayerScoreView> ();
		tutorialView = GameObject.FindObjectOfType<TutorialView> ();
		// Hands the grid to the tutorial view only when a tutorial view exists in the scene.
		if (tutorialView != null) {
			tutorialView.SetGrid (gridView);	
		}
	}

	public void onElementCreatingStart(ElementData elementData)
	{
		gridView.onElementCreatingStart (elementData);
	}

	public void FlyAwayElement(Token elementToken)
	{
		gridView.FlyAwayElement(elementToken);
	}




	/// <summary>
	/// goalData is optional, and its default of null forwards no goal to the grid view.
	/// </summary>
	public void ClearElement(Token elementToken, GoalData? goalData = null)
	{
		gridView.ClearElement(elementToken, goalData);
	}

	public void DeleteElement(Token elementToken)
	{
		gridView.DeleteElement(elementToken);
	}

	public void elementReplacingStart(ElementReplaceData elementReplaceData)
	{
		gridView.onElementReplacing (elementReplaceData);
	}

	public void elementTransformingStart(IEnumerable<Token> originElementGroup, ElementData destinationElement)
	{
		gridView.OnElementsTransforming (originElementGroup, destinationElement);
	}

	public void onElementChanged(ElementData elementData)
	{
		gridView.onElementChanged (elementData);
	}

	public void SetElementTarget(Token elementToken, Token targetToken)
	{
		gridView.SetElementTarget(elementToken, targetToken);
	}

	public void ThrowElementIntoGoal(Token elementToken, GoalData goalData)
	{
		gridView.ThrowElementIntoGoal(elementToken, goalData);
	}

	public void onElementMoved(bool isWaterTrack = false)
	{
		gridView.onElementMoved (isWaterTrack);
	}

	public void onElementBeforeSpread(ElementData elementData)
	{
		gridView.onElementBeforeSpread (elementData);
	}

	/// <summary>
	/// Enabling or disabling the grid also toggles the hand-booster panel, so both stay in step;
	/// movesLeft goes only to the grid view.
	/// </summary>
	public void OnGridEnabled(bool enabled, int movesLeft)
	{
		gridView.OnGridEnabled (enabled, movesLeft);
		handBoosterPanelView.onGridEnabled(enabled);
	}

	/// <summary>
	/// Hand-booster calls go to the panel view, keyed by booster type: created with a starting
	/// amount, changed with a new amount, or selected.
	/// </summary>
	public void handBoosterCreated(BoosterType target, int amount)
	{
		handBoosterPanelView.onHandBoosterAssetCreated (target, amount);
	}

	public void handBoosterChanged(BoosterType target, int amount)
	{
		handBoosterPanelView.onHandBoosterAssetAmountChanged (target, amount);
	}

	public void handBoosterSelected(BoosterType target, bool selected)
	{
		handBoosterPanelView.onHandBoosterSelected (target, selected);
	}

	/// <summary>
	/// moveByPlayer defaults to true and is passed unchanged to the moves view.
	/// </summary>
	public void onPlayerMovesChanged(int moves, bool moveByPlayer = true)
	{
		playerMovesView.onPlayerMovesChanged (moves, moveByPlayer);
	}

	public void OnGridShufflingBegin(IEnumerable<Token> elementTokens, TweenCallback onComplete = null)
	{
		gridView.OnGridShufflingBegin (elementTokens, onComplete);
	}

	public void OnGridShufflingComplete(IEnumerable<ElementData> elementGroup)
	{
		gridView.OnGridShufflingComplete (elementGroup);
	}

	public void onElementSelectedSpecial(Token elementToken)
	{
		gridView.OnElementSelectedSpecial (elementToken);
	}

	public void onElementSwapped(ElementSwapData elementSwapData)
	{
		gridView.SwapElements (elementSwapData);
	}

	public void onElementSwapRefused(ElementSwapData elementSwapData)
	{
		gridView.OnElementSwapRefused (elementSwapData);
	}

	public void onElementSwapRefusedSpecial(Token elementToken)
	{
		gridView.OnElementSwapRefusedSpecial(elementToken);
	}

	public void OnElementSwapHinted(IEnumerable<Token> elementGroup)
	{
		gridView.OnElementSwapHinted (elementGroup);
	}

	public void onGridInitialized(GridData data)
	{
		gridView.onGridInitialized (data);
	}

	/// <summary>
	/// The coin flight is run by the moves view, not the grid view, and onComplete is passed along
	/// with the end position.
	/// </summary>
	public void StartCoinFlight(Vector3 endPosition, Action onComplete)
	{
		playerMovesView.StartCoinFlight (endPosition, onComplete);
	}
	
	

	/// <summary>
	/// Looks up LevelFailedView at call time and does nothing when there is none; otherwise it
	/// starts that view's replay.
	/// </summary>
	public void onLevelReplayDismissed()
	{
		var levelFailedView = GameObject.FindObjectOfType<LevelFailedView> ();
		if (levelFailedView != null) {
			levelFailedView.Replay ();
		}
	}

	public void onScoreChanged(int value)
	{
	}

	public void onScoreSetup(int[] starScores)
	{
	}



	/// <summary>
	/// The spreader, the new elements and the replaced tokens go to the grid view together with
	/// replaceCallBack, unchanged.
	/// </summary>
	public void SpreadElements(Token elementSpreader, List<ElementData> spreadElements, List<Token> replaceElements, TweenCallback replaceCallBack)
		{
		gridView.SpreadElements(elementSpreader, spreadElements, replaceElements, replaceCallBack);
	}

	/// <summary>
	/// Returns the GameObject that GridView.getElement gives for the token.
	/// </summary>
	public GameObject getElement(Token token)
	{
		return gridView.getElement (token);
	}

	public void addTutorial(List<TutorialData> dataList)
	{
		tutorialView.addTutorial (dataList);
	}

	public bool hasTutorial()
	{
		return tutorialView.hasTutorial ();
	}

	public void showTutorial()
	{
		tutorialView.showTutorial ();
	}
	public void hideTutorial()
	{
		tutorialView.hideTutorial ();
	}

	/// <summary>
	/// Reports whether the tutorial's grid shroud object is itself active, regardless of whether
	/// its parents are active.
	/// </summary>
	public bool isTutorialActivated()
	{
		return tutorialView.tutorialShroudGrid.gameObject.activeSelf;
	}

	public TutorialData getCurrentTutorialData()
	{
		return tutorialView.getCurrentTutorialData ();
	}

	public void StripeEffect(CellRC rc, float rotationDegree, TweenCallback onTest = null)
	{
		gridView.StripeEffect (rc, rotationDegree, onTest);
	}

	public void SquareBombEffect(CellRC rc, ElementColor elementColor)
	{
		gridView.SquareBombEffect (rc, elementColor);
	}

	public void SquareBombBoldEffect(CellRC rc, ElementColor elementColor)
	{
		gridView.SquareBombBoldEffect (rc, elementColor);
	}



	public void DeleteCage(Token cageToken)
	{
		gridView.DeleteCage(cageToken);
	}

	/// <summary>
	/// A coroutine can yield on the returned CustomYieldInstruction to wait for the grid view's win
	/// display.
	/// </summary>
	public CustomYieldInstruction NotifyPlayerOnWinning()
	{
		return gridView.ShowYouWin ();
	}


	public void SwapSpiderBetweenPlanks(Token spiderPlankToken, Token endPlankToken)
	{
		gridView.SwapSpiderBetweenPlanks (spiderPlankToken, endPlankToken);
	}


	/// <summary>
	/// Returns the float from GridView.AnimateCombiningOfBoosters unchanged.
	/// </summary>
	public float AnimateCombiningOfBoosters(Token booster, Token activator)
	{
		return gridView.AnimateCombiningOfBoosters (booster, activator);
	}

	public void ShootRainbow(Token supercolorElement, List<Token> elementList, TweenCallback onComplete)
	{
		gridView.ShootRainbow (supercolorElement, elementList, onComplete);
	}

	/// <summary>
	/// The row and column are converted by the tutorial view, not the grid view.
	/// </summary>
	public Vector3 ConvertToTutorialPosition(int row, int column)
	{
		return tutorialView.ConvertToPosition (row, column);
	}

	/// <summary>
	/// Forwards all three callbacks untouched; GridView.AnimateBoosterFlyer decides when and how
	/// often each one runs.
	/// </summary>
	public void AnimateBoosterFlyer(Token flyerToken, Token boosterToken, IEnumerable<CellHolder> defeatCellHolders, TweenCallback onHitNearestCells, TweenCallback onTakeoff, TweenCallback<CellHolder> onComplete)
	{
		gridView.AnimateBoosterFlyer (flyerToken, boosterToken, defeatCellHolders, onHitNearestCells, onTakeoff, onComplete);
	}


	/// <summary>
	/// value defaults to true, so leaving it out marks the element active.
	/// </summary>
	public void SetElementStatusActive(Token elementToken, bool value = true)
	{
		gridView.SetElementStatusActive (elementToken, value);
	}


	public void SpreadBubble(Token spongeToken, ElementData bubble, CellHolder targetHolder)
	{
		gridView.SpreadBubble (spongeToken, bubble, targetHolder);
	}


	public void TransformElement(Token originElement, ElementData destinationElement)
	{
		gridView.TransformElement (originElement, destinationElement);
	}


	public void SetElementBean(ElementData elementData)
	{
		gridView.SetElementBean (elementData);
	}
}
