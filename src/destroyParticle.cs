/*
 * Tints a particle system and destroys its GameObject after the system's duration. SetColor maps
 * an ElementColor to a palette entry with alpha 0.8, but the color is applied in Start, so
 * SetColor must run before Start to take effect.
 */
using UnityEngine;

public class destroyParticle : MonoBehaviour
{
	/// <summary>
	/// Default tint, white at half alpha, used when SetColor has not run before Start.
	/// </summary>
	Color elementColor = new Color(1,1,1,0.5f);
    Color[] myColors = new Color[7]
    {
        Color.white, Color.red, new Color(0, 0, 0.8f, 1),new Color(1,0.5f,1,1), new Color(0.4f, 0.2f, 0.6f, 1), Color.green, Color.yellow
    };
	void Start ()
	{
        var MainModule = GetComponent<ParticleSystem>().main;
        MainModule.startColor = elementColor;
		// destroy particle
		Destroy(this.gameObject, MainModule.duration);
	}
 

 

	public void SetColor(ElementColor newColor)
	{
		 // The enum's integer value indexes the seven-entry palette, so values outside 0 to 6
		 // throw; e.g. 1 gives red with alpha 0.8.
		 int  elementColor1 =( int)newColor;
        Color newColor2 = myColors[elementColor1];
        newColor2.a = 0.8f;

		elementColor = newColor2;
	}
}
