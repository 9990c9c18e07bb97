/*
 * Holds the settings for one tutorial step: highlight centres and hole size, hint and arrow
 * positions, button and hint text, the expected action, target cells or booster, targetable tokens
 * and a callback. Every setter except SetCallBack returns this, so a step is built by chaining
 * calls on a new instance.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TutorialData
{
	public List<Vector3> centerRects = new List<Vector3> ();
	public float holeSize = 128f;
	public Vector3 hintPos = new Vector3(0f, 0f);
	public Vector3 arrowPos = new Vector3(0f, 1000f);
	public string txtButton = "SKIP";
	public string txtHint = "";
	public TutorialActionType actionType = TutorialActionType.SWAP_ELEMENT;
	public CellRC targetElementCellRC1;
	public CellRC targetElementCellRC2;

	public BoosterType targetBoosterType;
	public List<Token> targetableTokens = new List<Token>();

	public TweenCallback callBack;

	public TutorialData()
	{

	}

	public TutorialData SetCenterRects(List<Vector3> centerRects)
	{
		// Appends rather than replaces, so two calls accumulate both lists; values are copied in,
		// and later changes to the caller's list are not seen.
		for (var i = 0; i < centerRects.Count; i++)
		{
			this.centerRects.Add (centerRects [i]);
		}
		return this;
	}

	public TutorialData SetHoleSize(float holeSize)
	{
		this.holeSize = holeSize;
		return this;

	}

	public TutorialData SetHintPos(Vector3 hintPos)
	{
		this.hintPos = hintPos;
		return this;

	}

	public TutorialData SetArrowPos(Vector3 arrowPos)
	{
		this.arrowPos = arrowPos;

		return this;

	}

	public TutorialData SetButtonText(string txtButton)
	{
		this.txtButton = txtButton;

		return this;
	}

	public TutorialData SetHintText(string txtHint)
	{
		this.txtHint = txtHint;

		return this;
	}

	public TutorialData SetTutorialActionType(TutorialActionType actionType)
	{
		this.actionType = actionType;
		return this;
	}

	public TutorialData SetTargetElementCellRC1(CellRC targetElementCellRC1)
	{
		this.targetElementCellRC1 = targetElementCellRC1;
		return this;
	}

	public TutorialData SetTargetElementCellRC2(CellRC targetElementCellRC2)
	{
		this.targetElementCellRC2 = targetElementCellRC2;
		return this;
	}

	public TutorialData SetTargetHandBoosterType(BoosterType targetBoosterType)
	{
		this.targetBoosterType = targetBoosterType;
		return this;
	}

	public TutorialData SetTargetableTokens(List<Token> targetableTokens)
	{
		// Also appends; only the Token references are copied into this list, not the tokens
		// themselves.
		for (var i = 0; i < targetableTokens.Count; i++)
		{
			this.targetableTokens.Add (targetableTokens [i]);
		}
		return this;
	}

	/// <summary>
	/// Returns void, so it must be the last call in a chain.
	/// </summary>
	public void SetCallBack(TweenCallback callBack)
	{
		this.callBack = callBack;
	}

	public bool IsTapType(){
		// TAP_OR_SWAP_ELEMENT makes both IsTapType and IsSwapType true.
		return this.actionType == TutorialActionType.TAP_ELEMENT || this.actionType == TutorialActionType.TAP_OR_SWAP_ELEMENT;
	}

	public bool IsSwapType(){
		return this.actionType == TutorialActionType.SWAP_ELEMENT || this.actionType == TutorialActionType.TAP_OR_SWAP_ELEMENT;
	}

	public bool IsNotificationType(){
		return this.actionType == TutorialActionType.NOTIFICATION;
	}
}
