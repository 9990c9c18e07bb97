/*
 * Shows a nest with one sprite per charge level from the nestStates array, refreshed on init and
 * on each change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using Spine.Unity;

public sealed class ElementNestView : ElementViewAbstract {

	[SerializeField]
	public Image	skin;
	[SerializeField]
	public Sprite[] nestStates;

	private void ResetView(ElementData elementData){
		// A charge outside the array keeps the current sprite.
		if(skin!=null && elementData.charge >= 0 && elementData.charge < nestStates.Length){			
			skin.sprite = nestStates[elementData.charge];
		}
	}

    public override void init(ElementData elementData) {
        base.init(elementData);
        ResetView(elementData);
    }

    public override void onChanged(ElementData elementData) {
        ResetView(elementData);
        base.onChanged(elementData);
    }

	
}
