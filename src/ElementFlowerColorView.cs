/*
 * Flower element view whose petals are stacked images; on each change the petal for the color in
 * the element's option is moved to the last sibling so it draws on top. The view is scaled to 1.1
 * times on init.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public sealed class ElementFlowerColorView : ElementViewAbstract
{
    [SerializeField]
	public GameObject BackImage;

    [SerializeField]
    public GameObject RedPetal;

    [SerializeField]
    public GameObject BluePetal;

    [SerializeField]
    public GameObject OrangePetal;

    [SerializeField]
    public GameObject PurplePetal;

    [SerializeField]
    public GameObject GreenPetal;

    [SerializeField]
    public GameObject YellowPetal;

    private Vector3 myScale = new Vector3(1.1F, 1.1F, 1F);
    
    public override void init(ElementData elementData)
    {
        base.init(elementData);
        this.transform.localScale = myScale;
    }

    public override void onChanged(ElementData elementData)
    {
        // The color comes from option.elementColor, not from the element's own color field.
        var color = (ElementColor)elementData.option.elementColor;
        decolorize(color);

        base.onChanged(elementData);
    }
    
    public void decolorize(ElementColor color)
    {
        var change_image = getPetalImage(color);
        if (change_image != null)
        {
            // In a UI hierarchy the last sibling renders above its siblings, so only the draw
            // order of the chosen petal changes.
            change_image.transform.SetAsLastSibling();
        }
    }

    private Image getPetalImage(ElementColor color = ElementColor.NONE)
    {
        Image petal_image = null;
        GameObject petal = getPetal(color);
        // When the petal object has no Image, decolorize does nothing.
        if (petal != null)
        {
            petal_image = petal.GetComponent<Image>();
        }
        return petal_image;
    }

    private GameObject getPetal(ElementColor color = ElementColor.NONE)
    {
        GameObject petal = null;

        switch (color)
        {
            case ElementColor.RED:
                petal = this.RedPetal;
                break;
            case ElementColor.BLUE:
                petal = this.BluePetal;
                break;
            case ElementColor.ORANGE:
                petal = this.OrangePetal;
                break;
            case ElementColor.PURPLE:
                petal = this.PurplePetal;
                break;
            case ElementColor.GREEN:
                petal = this.GreenPetal;
                break;
            case ElementColor.YELLOW:
                petal = this.YellowPetal;
                break;
            // NONE and any unlisted color fall back to the back image, so decolorize with them
            // brings the back image to the front.
            case ElementColor.NONE:
            default:
                petal = this.BackImage;
                break;
        }
        return petal;
    }
}
