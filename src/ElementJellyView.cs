/*
 * Shows a jelly whose sprite follows the element's charge, taken from a serialized sprite array,
 * and plays its destroy particles on every data change.
 */
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine;
using DG.Tweening;

public sealed class ElementJellyView : ElementViewAbstract {

	[SerializeField]
	private Image 	skin;
	[SerializeField]
	private Sprite[] spriteByCharge;

	[SerializeField]
	private ParticleSystem		psDestroy;

    public override void init(ElementData elementData) {
        base.init(elementData);
        
		SetSkin(elementData.charge);
    }

    public override void onChanged(ElementData elementData) {        

		SetSkin(elementData.charge);

        playDestroyFX();

        base.onChanged(elementData);
    }

	private void SetSkin(int charge){
		// A charge outside the array leaves the current sprite; with three sprites, charge 2 shows
		// spriteByCharge[2] and charge 3 changes nothing.
		if(skin!=null && spriteByCharge != null && charge >= 0 && charge < spriteByCharge.Length){
			skin.sprite = spriteByCharge[charge];	
        }
	}

	public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
	{
		// A jelly flying to a goal always shows the charge-zero sprite.
		SetSkin(0);
		base.startFlyingToGoal(goalView,goalData);
	}

    private void playDestroyFX()
    {
        if (psDestroy)
        {
            psDestroy.Play();
        }
    }
}
