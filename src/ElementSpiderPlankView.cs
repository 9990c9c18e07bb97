/*
 * Shows a spider plank whose plank graphics are removed as charge drops, with a light or dark
 * particle burst on each change.
 */
using UnityEngine;
using UnityEngine.Assertions;
using DG.Tweening;

using UnityEngine.UI;

public sealed class ElementSpiderPlankView : ElementRetainAbstractView {

	[SerializeField]
	private ParticleSystem psLight;
	[SerializeField]
	private ParticleSystem psDark;
	[SerializeField]
	private GameObject gPlank1;
	[SerializeField]
	private GameObject gPlank2;
	[SerializeField]
	private GameObject gPlank3;

    public override void init(ElementData elementData) {
        base.init(elementData);
		
		ResetView(elementData, false);
    }

	public override void onChanged(ElementData elementData) {
		
		ResetView(elementData);

		base.onChanged(elementData);
	}

	private void ResetView(ElementData elementData, bool playParticle = true)
	{
		// Planks are only hidden here: charge below 2 hides the third and below 1 also the second,
		// so charge 1 keeps two planks.
		if(elementData.charge < 2)
		{
			gPlank3.SetActive(false);
		}		
		if(elementData.charge < 1)
		{
			gPlank2.SetActive(false);
		}
		if(playParticle){
			// Even charges play the dark burst and odd charges the light one; init passes false,
			// so no burst plays on spawn.
			if(elementData.charge%2 == 0)
			{
				psDark.Play();
			}
			else
			{
				psLight.Play();
			}	
		}
		
	}
	
	

	protected override void onFinishDestroying()
	{
		psLight.Play();
		base.onFinishDestroying();
	}
	
}
