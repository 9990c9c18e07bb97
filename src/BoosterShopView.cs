/*
 * Fills in the booster shop popup each time it is shown. The static boosterType, read at show
 * time, picks the description text, one icon sprite used in all three slots, and three amount and
 * price pairs pushed into the three item views. Showing turns the gem meter on and hiding turns it
 * off, each before the base popup animation runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public sealed class BoosterShopView : PopupView
{  
	/// <summary>
	/// Static and shared by every instance; Show reads it on each call to choose the content.
	/// </summary>
	public static BoosterType boosterType;
    public static int boosterAmount;

	public Image imgIcon1;
	public Image imgIcon2;
	public Image imgIcon3;
	
	public TextMeshProUGUI txtDescription;

	public Sprite sprInGameHummer;
    public Sprite sprInGameStripeHorizontal;
    public Sprite sprInGameStripeVertical;
    public Sprite sprInGameSuperColor;
    
    public BoosterItemView boosterItemView1;
    public BoosterItemView boosterItemView2;
    public BoosterItemView boosterItemView3;
    
	public override void Show(TweenCallback callback = null)
	{
		SetGemMeterVisible(true);
		
		// Each branch offers 3, 5 and 10 boosters; for HUMMER that works out to about 16.7, 15 and
		// 13.5 gems per booster.
		if (boosterType == BoosterType.HUMMER)
		{
			txtDescription.text = "Foxy pounces to\nremove a single piece!";
			imgIcon1.sprite = sprInGameHummer;
			imgIcon2.sprite = sprInGameHummer;
			imgIcon3.sprite = sprInGameHummer;
			
			// SetNativeSize resizes each Image to its new sprite's pixel size, so switching
			// booster type also changes the icon dimensions.
			imgIcon1.SetNativeSize();
			imgIcon2.SetNativeSize();
			imgIcon3.SetNativeSize();
			
			boosterItemView1.SetAmount(3);
			boosterItemView1.SetGemAmount(50);
			boosterItemView2.SetAmount(5);
			boosterItemView2.SetGemAmount(75);
			boosterItemView3.SetAmount(10);
			boosterItemView3.SetGemAmount(135);
		}
		else if (boosterType == BoosterType.BRUSH)
		{
			txtDescription.text = "Horizontal stripe to\nremove a whole line!";
			imgIcon1.sprite = sprInGameStripeHorizontal;
			imgIcon2.sprite = sprInGameStripeHorizontal;
			imgIcon3.sprite = sprInGameStripeHorizontal;
			
			imgIcon1.SetNativeSize();
			imgIcon2.SetNativeSize();
			imgIcon3.SetNativeSize();
			
			boosterItemView1.SetAmount(3);
			boosterItemView1.SetGemAmount(95);
			boosterItemView2.SetAmount(5);
			boosterItemView2.SetGemAmount(115);
			boosterItemView3.SetAmount(10);
			boosterItemView3.SetGemAmount(215);
		}
		else if (boosterType == BoosterType.BOWL)
		{
			txtDescription.text = "Super color to\nremove a kind of color!";
			imgIcon1.sprite = sprInGameSuperColor;
			imgIcon2.sprite = sprInGameSuperColor;
			imgIcon3.sprite = sprInGameSuperColor;
			
			imgIcon1.SetNativeSize();
			imgIcon2.SetNativeSize();
			imgIcon3.SetNativeSize();
			
			boosterItemView1.SetAmount(3);
			boosterItemView1.SetGemAmount(150);
			boosterItemView2.SetAmount(5);
			boosterItemView2.SetGemAmount(280);
			boosterItemView3.SetAmount(10);
			boosterItemView3.SetGemAmount(535);
		}
		
		// If boosterType matches none of the three branches, the text, sprites and prices left
		// from the previous Show stay on screen.
		base.Show(callback);
	}
	
	public override void Hide(TweenCallback callback = null)
	{
		// The gem meter is hidden before the base hide animation starts.
		SetGemMeterVisible(false);

		base.Hide(callback);
	}
}
