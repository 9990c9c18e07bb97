/*
 * Drives a spider through a Spine skeleton, with clips for a tap bump, a flip onto its back
 * followed by a looping back idle, and a bare flip.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Spine;
using Spine.Unity;
using DG.Tweening;

using UI = UnityEngine.UI;

public sealed class ElementSpiderView : ElementViewAbstract {

	[SerializeField]
	private SkeletonGraphic skeletonGraphic;

	public override void OnSelectedSpecial()
	{
		// The bump only starts from idle and returns to idle when it completes, so taps during
		// other clips are ignored.
		if(skeletonGraphic != null && skeletonGraphic.AnimationState.GetCurrent(0).Animation.Name == "idle"){
			skeletonGraphic.AnimationState.SetAnimation(0, "bump", false).Complete += delegate (TrackEntry trackEntry) {
				skeletonGraphic.AnimationState.SetAnimation(0, "idle", false);
			};
		}
	}

	private void AnimateDropToGround(){
		if(skeletonGraphic != null){
			skeletonGraphic.AnimationState.SetAnimation(0, "flip", false).Complete += delegate (TrackEntry trackEntry) {
				skeletonGraphic.AnimationState.SetAnimation(0, "back idle loop", true);
			};
		}
	}

	private void AnimateJump(){
		if(skeletonGraphic != null){
			skeletonGraphic.AnimationState.SetAnimation(0, "flip", false);
		}
	}

}
