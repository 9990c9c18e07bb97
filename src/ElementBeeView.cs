/*
 * After init, a bee element plays its Spine "idle ani" animation once, then again and again at
 * random gaps of 4 to 5.8 seconds, in steps of 0.2.
 */
using UnityEngine;
using Spine.Unity;

public sealed class ElementBeeView : ElementViewAbstract
{
	[SerializeField]
	private SkeletonGraphic skeletonGraphic;
	
	public override void init(ElementData elementData)
	{
		base.init(elementData);
		Invoke ("Idle", 4f + UnityEngine.Random.Range (0, 10) / 5f);
	}

	private void Idle()
	{
		if (skeletonGraphic != null) {
			skeletonGraphic.AnimationState.SetAnimation (0, "idle ani", false);
		}
		Invoke ("Idle", 4f + Random.Range (0, 10) / 5f);
	}
}
