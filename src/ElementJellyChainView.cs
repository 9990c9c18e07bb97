/*
 * Shows a jelly chain through two Spine skeletons: the second one breaks when charge reaches zero,
 * and the first plays its own break animation when the element is destroyed.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public sealed class ElementJellyChainView : ElementRetainAbstractView {
    
	[SerializeField]
	private SkeletonGraphic	skeletonGraphic1;
	[SerializeField]
	private SkeletonGraphic skeletonGraphic2;

	public override void init(ElementData elementData) {
		base.init(elementData);
		if(elementData.charge==0 && skeletonGraphic2!=null)
		{
			skeletonGraphic2.gameObject.SetActive(false);
		}
	}

    public override void onChanged(ElementData elementData) {
        base.onChanged(elementData);
		if(elementData.charge==0 && skeletonGraphic2!=null)
		{
			skeletonGraphic2.AnimationState.SetAnimation(0, "chain_break", false);
		}
    }

	public override void startDestroying() {
		// Reparenting to this view's parent keeps the break animation playing and visible while
		// this view destroys itself; the skeleton hides itself once the clip completes.
		skeletonGraphic1.transform.SetParent(transform.parent);
		skeletonGraphic1.AnimationState.SetAnimation(0, "chain_break", false).Complete += delegate (TrackEntry trackEntry) {
			skeletonGraphic1.gameObject.SetActive(false);
		};
		
        base.startDestroying();
    }


    
}
