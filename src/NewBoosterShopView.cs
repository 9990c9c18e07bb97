/*
 * Booster purchase popup for the hammer, brush and bowl. Show writes the description and turns on
 * only that booster's icon. It offers a bundle of 3 for 50, 95 or 150 gems, then runs the base
 * opening animation. Any other type still opens the popup with whatever text, icon and prices were
 * set before.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class NewBoosterShopView : PopupView
{
    public static BoosterType boosterType;

    [SerializeField]
    HDTextLocalization txtDescription;

    [SerializeField]
    GameObject gIconHammer;

    [SerializeField]
    GameObject gIconBrush;

    [SerializeField]
    GameObject gIconBowl;

    [SerializeField]
    BoosterItemView boosterItemView;

    /// <summary>
    /// Filled in Awake with the three icons, so ShowIcon needs Awake to have run.
    /// </summary>
    List<GameObject> listIcons;

    protected override void Awake()
    {
        base.Awake();

        listIcons = new List<GameObject>();
        listIcons.Add(gIconHammer);
        listIcons.Add(gIconBrush);
        listIcons.Add(gIconBowl);
    }

    protected override void Start()
    {
        base.Start();

    }

    public void Show(BoosterType boosterType)
    {
        if (boosterType == BoosterType.HUMMER)
        {
            txtDescription.SetText("Hammer pounces to \nremove a single piece!");
            ShowIcon(gIconHammer);
            boosterItemView.SetAmount(3);
            boosterItemView.SetGemAmount(50);
        }
        else if (boosterType == BoosterType.BRUSH)
        {
            txtDescription.SetText("Horizontal stripe to \nremove a whole line!");
            ShowIcon(gIconBrush);
            boosterItemView.SetAmount(3);
            boosterItemView.SetGemAmount(95);
        }
        else if (boosterType == BoosterType.BOWL)
        {
            txtDescription.SetText("Super color to \nremove a kind of color!");
            ShowIcon(gIconBowl);
            boosterItemView.SetAmount(3);
            boosterItemView.SetGemAmount(150);
        }

        base.Show();
    }

    void ShowIcon(GameObject gIcon)
    {
        for(int i = 0 ; i < listIcons.Count ; i++)
        {
            // Compared by reference; an object outside the list, or null, turns every icon off.
            if(listIcons[i] == gIcon)
            {
                listIcons[i].SetActive(true);
            }
            else
            {
                listIcons[i].SetActive(false);
            }
        }
    }

}
