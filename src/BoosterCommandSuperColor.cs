/*
 * Resolves the super-colour booster. With a booster activator of another type, every passive
 * element of the super colour's colour is swapped for a booster of that type, and after a short
 * delay they all go off together. With another super colour, every passive top element is hit.
 * Otherwise all passive elements of one colour are hit, using the rainbow effect when the super
 * colour is an element. The combo and colour paths hold grid.RetainDisabled(true) and release it
 * when their work ends, in the combo path from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public sealed class BoosterCommandSuperColor : BoosterCommand
{
    [Inject] public ElementReplaceCommand elementReplaceCommand { get; set; }


    /// <summary>
    /// Overrides the base dispatch; here booster is the super colour. An activator that is a live
    /// booster of any other type triggers the replacement combo, and a super colour activator
    /// triggers HitAllCells with the activator passed first.
    /// </summary>
    public override void activate(IBoostable booster, IElement activator = null, CellRC? rc = null)
    {
        IBoostable activatorBoostable = AssertBooster(activator);
        if (activatorBoostable != null)
        {
            BoosterType boosterType = activatorBoostable.BoosterType;
            switch (boosterType)
            {
                case BoosterType.STRIPE_VERTICAL:
                case BoosterType.STRIPE_HORIZONTAL:
                case BoosterType.DIAGONALS:
                case BoosterType.SQUARE:
                case BoosterType.FLYER:
                    activateSuperColorByBooster(booster, activatorBoostable);
                break;
                    
                case BoosterType.SUPER_COLOR:
                    HitAllCells(activatorBoostable, booster);
                break;
            }
        }
        else
        {
            IElementColorable superColorable = booster as IElementColorable;
            IElementColorable activatorColorable = activator as IElementColorable;
            // The colour comes from the super colour if it is colourable, else from the activator,
            // else a random colour from elementCreator. Example: an uncoloured super colour
            // activated by an element of colour C clears colour C.
            ElementColor color = superColorable != null ? superColorable.Color : (activatorColorable != null ? activatorColorable.Color : elementCreator.RandomColor());
            HitColorElements(color, booster);
        }
    }
    

    /// <summary>
    /// Replaces each passive element of the super colour's colour with a new booster of the
    /// activator's type, in the same holder; a container around such an element is set active and
    /// hit by it first. Each replacement starts its view swap immediately and is set off later by
    /// the HitBoosters coroutine. Returns true only when the activator is an element.
    /// </summary>
    private bool activateSuperColorByBooster(IBoostable supercolor, IBoostable activator)
    {
        bool result = false;
        IElement element = activator as IElement;
        if (element != null)
        {
            grid.RetainDisabled(true);

            BoosterType activatorBoosterType = activator.BoosterType;
            ElementList activeBoosterList = new ElementList();
            ElementActivity activity = elementActivityList.Create("SuperColor + Booster Replace");
            activity.OnComplete(null);

            IElementColorable superColorable = supercolor as IElementColorable;
            // A non-colourable super colour falls back to colour 0, which getColorElements passes
            // through EnsureColor.
            ElementColor color = superColorable != null ? superColorable.Color : 0;
            ElementList elementList = getColorElements(color);
            foreach (IElement elementItem in elementList)
            {
                if (elementItem != null && elementItem.IsPassive())
                {
                    elementItem.SetElementActive();

                    IElement elementBooster = createBoosterReplacement(elementItem, activatorBoosterType);
                    activeBoosterList.Add(elementBooster);

                    IElement elementContainer = elementItem.GetContainer();
                    if (elementContainer != null)
                    {
                        elementContainer.SetElementActive();
                    }

                    if (elementContainer != null)
                    {
                        elementContainer.hit(elementItem);
                    }

                    // The holder is read before RemoveElement, so the booster is placed in the
                    // same cell and layer.
                    CellHolder holderSwap = elementItem.Holder;
                    grid.RemoveElement(elementItem);
                    activity.Add(elementItem);

                    grid.setElement(elementBooster, holderSwap);
                    elementBooster.SetElementActive();
                    viewInterface.elementReplacingStart(new ElementReplaceData(elementItem.Token, elementBooster.toElementData()));
                }
            }

            elementList.Clear();
            StartCoroutine(HitBoosters(activeBoosterList, supercolor, element));
            result = true;
        }

        return result;
    }


    /// <summary>
    /// Waits 0.2 s, then hits the activator and each replacement booster that is still passive and
    /// on a grid cell in one HitActiveElements call, after spreading grass and clearing the super
    /// colour. RetainDisabled is released 0.5 s later.
    /// </summary>
    private IEnumerator HitBoosters(IEnumerable<IElement> boosterList, IBoostable supercolor, IElement activator)
    {
        const float delayBeforeActivation = 0.2f;
        yield return new WaitForSeconds(delayBeforeActivation);

        var activity = elementActivityList.Create("SuperColor + Booster Activation");
        ElementList activeElements = new ElementList(99);

        if (activator != null && activator.IsPassive() && grid.hasCell(activator.RC))
        {
            activator.SetElementActive();
            activity.Add(activator);
        }
        activeElements.Add(activator);

        foreach (IElement booster in boosterList)
        {
            if (booster != null && booster.IsPassive() && grid.hasCell(booster.RC))
            {
                booster.SetElementActive();
                activity.Add(booster);

                activeElements.Add(booster);
            }
        }

        grid.SpreadGrass(new IElement[] { supercolor as IElement, activator }, activeElements);
        clearBooster(supercolor, activity, true);
        grid.HitActiveElements(activeElements);

        const float delayBeforeRetainingDisabled = 0.5f;
        yield return new WaitForSeconds(delayBeforeRetainingDisabled);
        grid.RetainDisabled(false);
    }


    /// <summary>
    /// Returns null for elements that are not colourable. Stripe types are re-rolled through
    /// randomStripeBoosterType, so each replacement gets its own stripe type from elementCreator.
    /// </summary>
    private IElement createBoosterReplacement(IElement element, BoosterType boosterType)
    {
        IElement elementBooster = null;
        if (element is IElementColorable)
        {
            if (boosterType == BoosterType.STRIPE_HORIZONTAL || boosterType == BoosterType.STRIPE_VERTICAL)
            {
                boosterType = elementCreator.randomStripeBoosterType();
            }

            elementBooster = elementCreator.createBooster(boosterType);
        }
        return elementBooster;
    }


    /// <summary>
    /// Collects top elements whose ElementSimpleAbstract colour equals color after EnsureColor has
    /// adjusted it; 81 is only the initial capacity.
    /// </summary>
    private ElementList getColorElements(ElementColor color = ElementColor.NONE)
    {
        const int GRID_MAX_SIZE = 81;

        ElementList elementGroup = new ElementList(GRID_MAX_SIZE);

        elementCreator.EnsureColor(ref color);

        grid.ForEachTop(element => {
            ElementSimpleAbstract colorizedElement = element as ElementSimpleAbstract;
            if (colorizedElement != null && colorizedElement.Color == color)
            {
                elementGroup.Add(element);
            }

            return true;
        });

        return elementGroup;
    }


    /// <summary>
    /// Collects every passive, on-grid, colourable top element of elementColor other than the super
    /// colour, setting each one active. Boosters among them are cleared rather than hit, and plain
    /// elements are hit with the super colour as the hitter. Every branch ends with
    /// RetainDisabled(false).
    /// </summary>
    private void HitColorElements(ElementColor elementColor, IBoostable supercolor)
    {
        grid.RetainDisabled(true);

        ElementActivity elementActivity = elementActivityList.Create("Supercolor + Color");

        List<Token> elementsOfShooting = new List<Token>(81);
        ElementList activeHitElements = new ElementList(81);
        ElementList activeHitBoosters = new ElementList(10);
                
        grid.ForEachTop(element => {
            IElementColorable elementColorizable = element as IElementColorable;
            if (element != supercolor
                && element.IsPassive() 
                && grid.hasCell(element.RC) 
                && elementColorizable != null 
                && elementColorizable.Color == elementColor)
            {
                element.SetElementActive();
                elementActivity.Add(element);
                elementsOfShooting.Add(element.Token);
                if (element is IBoostable)
                {
                    activeHitBoosters.Add(element);
                }
                else
                {
                    activeHitElements.Add(element);
                }
            }

            return true;
        });

        IElement supercolorElement = supercolor as IElement;
        if (supercolorElement != null)
        {
            CellRC supercolorCell = supercolorElement.RC;
            // When there are plain elements to hit, the super colour is cleared invisibly, and the
            // rainbow shot to all matched tokens (boosters included) runs the grass, clearing and
            // hits in its callback. The cell is captured before the clear, so the callback still
            // has it.
            if (activeHitElements.Count > 0)
            {
                clearBooster(supercolor, elementActivity, false);

                viewInterface.ShootRainbow(supercolorElement.Token, elementsOfShooting, () =>
                {
                    grid.SpreadGrass(supercolorCell, activeHitBoosters);
                    foreach (IElement element in activeHitBoosters)
                    {
                        clearBooster(element as IBoostable, null, true);
                    }
                    grid.SpreadGrass(supercolorCell, activeHitElements);

                    grid.HitActiveElements(activeHitElements, supercolor);

                    grid.RetainDisabled(false);
                });
            }
            else
            {
                // Only boosters matched, so nothing is shot; grass, clearing and the release all
                // happen at once.
                grid.SpreadGrass(supercolorCell, activeHitBoosters);
                clearBooster(supercolor, null, true);
                foreach (IElement element in activeHitBoosters)
                {
                    clearBooster(element as IBoostable, null, true);
                }

                grid.RetainDisabled(false);
            }
        }
        else
        {
            // A super colour that is not an element: plain elements are hit and boosters cleared
            // at once, with no grass spreading and no view effect.
            grid.HitActiveElements(activeHitElements, supercolor);
            foreach (IElement element in activeHitBoosters)
            {
                clearBooster(element as IBoostable, null, true);
            }

            grid.RetainDisabled(false);
        }

        elementActivityList.CollectEmpty(elementActivity);
    }


    /// <summary>
    /// Super colour plus super colour: every passive top element on the grid is set active and hit.
    /// Boosters go in a separate list and are hit first with no hitter argument; plain elements
    /// follow with booster as the hitter. Both super colours are cleared before the hits.
    /// </summary>
    public void HitAllCells(IBoostable booster, IBoostable activator)
    {
        ElementActivity elementActivity = elementActivityList.Create("SuperColor + SuperColor");
        ElementList activeHitBoosters = new ElementList(9 * 9);
        ElementList activeHitElements = new ElementList(9 * 9);
                
        grid.ForEachTop(element => {
            if (element != null && element.IsPassive() && grid.hasCell(element.RC))
            {
                element.SetElementActive();
                elementActivity.Add(element);
                if (element is IBoostable)
                {
                    activeHitBoosters.Add(element);
                }
                else
                {
                    activeHitElements.Add(element);
                }
            }

            return true;
        });

        clearBooster(booster, elementActivity, true);
        clearBooster(activator, elementActivity, true);

        grid.HitActiveElements(activeHitBoosters);
        grid.HitActiveElements(activeHitElements, booster);
    }
}
