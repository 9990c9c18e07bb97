/*
 * Post-purchase confirmation popup. Each Show method sets an icon sprite at its native size and a
 * description, then runs the base opening. Closing first plays any gem meter animation that is
 * waiting to run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public sealed class PurchaseCongratsView : PopupView
{
    public Image imgIcon;

    [SerializeField]
    HDTextLocalization txtDescription;

    public Sprite sprLife;
    public Sprite sprGem;
    public Sprite sprUnlimited;
    public Sprite sprExtraMoves;
    public Sprite sprStripeBombs;
    public Sprite sprSuperColors;
    public Sprite sprInGameHummer;
    public Sprite sprInGameStripeHorizontal;
    public Sprite sprInGameStripeVertical;
    public Sprite sprInGameSuperColor;

    public void ShowLifeCongrats( int lifeAmount)
    {
        txtDescription.SetText("You bought {0} Hearts!", lifeAmount);
        imgIcon.sprite = sprLife;
        imgIcon.SetNativeSize();

        base.Show();
    }

    public void ShowGemCongrats(GemItemData gemItemData)
    {
        if( gemItemData.boosters != null )
        {
            // A non-null booster list switches to the gems-and-boosters wording; the amount shown
            // is the gem amount either way.
            txtDescription.SetText("You bought {0} Gems and Boosters!", gemItemData.amount);
        }
        else
        {
            txtDescription.SetText("You bought {0} Gems!", gemItemData.amount);
        }
        imgIcon.sprite = sprGem;
        imgIcon.SetNativeSize();

        base.Show();
    }

    public void ShowBirdpediaRewardCongrats(string strIcon, string description)
    {
        // Keys are matched exactly; any other string keeps the sprite shown last.
        if( strIcon == "Gem")
        {
            imgIcon.sprite = sprGem;
            imgIcon.SetNativeSize();
        }
        else if( strIcon == "Hummer")
        {
            imgIcon.sprite = sprInGameHummer;
            imgIcon.SetNativeSize();
        }
        else if( strIcon == "Super")
        {
            imgIcon.sprite = sprInGameSuperColor;
            imgIcon.SetNativeSize();
        }

        txtDescription.SetText(description);

        base.Show();

    }

    /// <summary>
    /// Also reached from the parameterless OnCancel, since the base forwards to this overload.
    /// </summary>
    public override void OnCancel(TweenCallback callback)
    {
        GemMeterExecutePendingAnimationIfAny();
        base.OnCancel(callback);
    }
}
