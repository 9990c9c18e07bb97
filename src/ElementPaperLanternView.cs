/*
 * Shows a paper lantern's lit state through a Spine skeleton: charge zero means lit, and any other
 * charge means unlit.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Spine.Unity;
using Spine;

public class ElementPaperLanternView : ElementViewAbstract {
    
	[SerializeField]
	private SkeletonGraphic	skeletonGraphic;

    public override void init(ElementData elementData) {
        base.init(elementData);
        
		initCharge(elementData.charge);
    }

	private void initCharge(int newCharge)
	{
		if(skeletonGraphic !=  null )
		{
			// At init the state is set directly with no transition, either looping the lit idle or
			// holding the unlit one.
			if(newCharge == 0)
				skeletonGraphic.AnimationState.SetAnimation(0,"idle_on",true);
			else
				skeletonGraphic.AnimationState.SetAnimation(0,"idle_off",false);
		}
	}

	private void SetColor(ElementPaperLanternLamp.Color color){
	}

    public override void onChanged(ElementData elementData) {
        SetCharge(elementData.charge);
        
        base.onChanged(elementData);
    }

	private void SetCharge(int newCharge)
	{
		if(skeletonGraphic !=  null)
		{
			// On change the transition clip plays first and the matching idle is queued after it;
			// for example, charge 0 plays off_on and then loops idle_on.
			if(newCharge == 0)
			{
				skeletonGraphic.AnimationState.SetAnimation(0,"off_on",false);
				skeletonGraphic.AnimationState.AddAnimation(0,"idle_on",true,0);
			}
			else
			{
				skeletonGraphic.AnimationState.SetAnimation(0,"on_off",false);
				skeletonGraphic.AnimationState.AddAnimation(0,"idle_off",false,0);
			}
		}
	}
}
