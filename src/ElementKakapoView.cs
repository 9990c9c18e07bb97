/*
 * Drives a kakapo through a Spine skeleton. The element's color picks a skin. Movement plays a
 * move clip that settles back to a still idle. Taps and refused swaps play a flap only while the
 * bird is idle. Destruction flies the bird upward in a zigzag before handing control back to the
 * base view.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using Spine.Unity;
using Spine;
using DG.Tweening;

public sealed class ElementKakapoView : ElementViewAbstract  {

	[SerializeField]
	private SkeletonGraphic	skeletonGraphic;


    public override void init(ElementData elementData) {
        base.init(elementData);
        
		SetColor((ElementKakapo.Color)elementData.color);
    }

	private void SetColor(ElementKakapo.Color color){
		// Only BLUE and TEAL are matched; any other color value falls back to the Magenta skin.
		if( color == ElementKakapo.Color.BLUE) {
			skeletonGraphic.Skeleton.SetSkin("Blue");
		}else if( color == ElementKakapo.Color.TEAL) {
			skeletonGraphic.Skeleton.SetSkin("Teal");
		}
		else {
			skeletonGraphic.Skeleton.SetSkin("Magenta");
		}	
	}

	protected override void OnBeginMoving(Sequence sequence, bool isWaterTrack = false)
	{
		base.OnBeginMoving(sequence,isWaterTrack);
		skeletonGraphic.AnimationState.ClearTrack(0);
		skeletonGraphic.AnimationState.SetAnimation(0, "Move", false).Complete += delegate (TrackEntry trackEntry) {
			skeletonGraphic.AnimationState.SetAnimation(0,"Idle Still",false);
		};
        // Moving to the last sibling draws the bird above the other elements under the same parent
        // while it moves.
        gameObject.transform.SetAsLastSibling();
	}

	public override void OnSelectedSpecial()
	{
		var currentTrack = skeletonGraphic.AnimationState.GetCurrent(0);
		// The flap only starts from the still idle clip, so taps during a flap or a move don't
		// restart it.
		if(currentTrack.Animation.Name == "Idle Still"){
			skeletonGraphic.AnimationState.SetAnimation(0, "Flap Tap", false).Complete += delegate (TrackEntry trackEntry) {
				skeletonGraphic.AnimationState.SetAnimation(0, "Idle Still", false);
			};
		}
	}

	public override void OnSwapRefusedSpecial()
	{
		var currentTrack = skeletonGraphic.AnimationState.GetCurrent(0);
		if(currentTrack.Animation.Name == "Idle Still"){
			skeletonGraphic.AnimationState.SetAnimation(0, "Flap Tap", false).Complete += delegate (TrackEntry trackEntry) {
				skeletonGraphic.AnimationState.SetAnimation(0, "Idle Still", false);
			};
		}
	}

	public override void startDestroying()
	{
		skeletonGraphic.AnimationState.ClearTrack(0);
		skeletonGraphic.AnimationState.SetAnimation(0,"Move",true);

		// A Canvas that overrides sorting with order 5 draws the skeleton above the surrounding UI
		// during the flight; it is destroyed again just before the finish.
		Canvas canvas = skeletonGraphic.gameObject.AddComponent<Canvas>();
		canvas.overrideSorting = true;;
		canvas.sortingOrder = 5;

		// The sway points toward the center, so a bird at x >= 0 sways left; on a 1000 px tall
		// screen the sway is 150 and the climb base is 200.
		float flyingDistanceX = Screen.height * (transform.localPosition.x >= 0f ? -0.15f : 0.15f);
		float flyingDistanceY = Screen.height * 0.2f;

		// Four chained half-second legs each read the position at their start. X moves half the
		// sway out twice and back twice, so it ends where it began. Y rises 0.25, 0.25, 0.35 and
		// 0.35 of the climb, 240 px in the example. The alternating eases curve each leg.
		Sequence pingpongSequence = DOTween.Sequence();
		pingpongSequence.Append(transform.DOLocalMoveX(transform.localPosition.x+flyingDistanceX*0.5f,0.5f).SetEase(Ease.InSine));
		pingpongSequence.Join(transform.DOLocalMoveY(transform.localPosition.y+flyingDistanceY*0.25f,0.5f).SetEase(Ease.OutSine));
		pingpongSequence.AppendCallback(delegate () {
			Sequence pingpongSequence2 = DOTween.Sequence();
			pingpongSequence2.Append(transform.DOLocalMoveX(transform.localPosition.x+flyingDistanceX*0.5f,0.5f).SetEase(Ease.OutSine));
			pingpongSequence2.Join(transform.DOLocalMoveY(transform.localPosition.y+flyingDistanceY*0.25f,0.5f).SetEase(Ease.InSine));
			pingpongSequence2.AppendCallback(delegate () {
				Sequence pingpongSequence3 = DOTween.Sequence();
				pingpongSequence3.Append(transform.DOLocalMoveX(transform.localPosition.x-flyingDistanceX*0.5f,0.5f).SetEase(Ease.InSine));
				pingpongSequence3.Join(transform.DOLocalMoveY(transform.localPosition.y+flyingDistanceY*0.35f,0.5f).SetEase(Ease.OutSine));
				pingpongSequence3.AppendCallback(delegate () {
					Sequence pingpongSequence4 = DOTween.Sequence();
					pingpongSequence4.Append(transform.DOLocalMoveX(transform.localPosition.x-flyingDistanceX*0.5f,0.5f).SetEase(Ease.OutSine));
					pingpongSequence4.Join(transform.DOLocalMoveY(transform.localPosition.y+flyingDistanceY*0.35f,0.5f).SetEase(Ease.InSine));
					pingpongSequence4.AppendCallback(delegate () {
						UnityEngine.Object.Destroy(canvas);
						onFinishDestroying();
					});
				});
			});
		});
	}
}
