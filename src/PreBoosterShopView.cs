/*
 * Pre-level booster purchase popup. Show maps the type to a description, icon sprite, bundle size
 * and gem price before the base opening animation: extra moves cost 70 for 3, stripe bombs 60 for
 * 3, and super colors 65 for 1. Any other type opens with the content set before.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PreBoosterShopView : PopupView
{
    public Image imgIcon;

    [SerializeField]
    HDTextLocalization txtDescription;

    public Sprite sprExtraMoves;
    public Sprite sprStripeBombs;
    public Sprite sprSuperColors;

    public BoosterItemView boosterItemView;

    public void Show(BoosterType boosterType)
    {
        if (boosterType == BoosterType.PRE_LEVEL_EXTRA_MOVES)
        {
            txtDescription.SetText("Start the match \nwith five extra moves!");
            imgIcon.sprite = sprExtraMoves;
            // Resizes the image to the new sprite's own pixel size, so icons of different sizes
            // keep their proportions.
            imgIcon.SetNativeSize();
            boosterItemView.SetAmount(3);
            boosterItemView.SetGemAmount(70);
        }
        else if (boosterType == BoosterType.PRE_LEVEL_STRIPE_BOMBS)
        {
            txtDescription.SetText("Start the match \nwith three rockets boosters!");
            imgIcon.sprite = sprStripeBombs;
            imgIcon.SetNativeSize();
            boosterItemView.SetAmount(3);
            boosterItemView.SetGemAmount(60);
        }
        else if (boosterType == BoosterType.PRE_LEVEL_SUPER_COLORS)
        {
            txtDescription.SetText("Start the match \nwith two super colors!");
            imgIcon.sprite = sprSuperColors;
            imgIcon.SetNativeSize();
            boosterItemView.SetAmount(1);
            boosterItemView.SetGemAmount(65);
        }

        base.Show();
    }

}
