/*
 * Builds grid elements on request, taking each from a pool bound under its ElementType or
 * BoosterType key and asking the injection binder directly when no pool is returned. Resistible
 * kinds get their starting charge set, and colorable ones get a color, which is random when NONE
 * is asked for. Random colors come only from the available-color list that SetAvaialableColors
 * fills, so before it is filled RandomColor yields NONE.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.framework.api;
using strange.extensions.pool.api;
using strange.extensions.injector.api;

public sealed class ElementCreator
{
    public readonly int ELEMENT_COLORS_MAX;

    private const float VERTICA_STRIPE_BOOSTER_PROBABILITY = 0.5f;
    [Inject] public IInjectionBinder injectionBinder { get; set; }
    [Inject(ElementType.SIMPLE)] public IPool elementSimplePool { get; set; }
    private List<ElementColor> availableColors = new List<ElementColor>(6);

    public ElementCreator()
    {
    	// One less than the number of ElementColor members; the fallback loop in
    	// SetAvaialableColors casts each integer from 0 through this value.
    	ELEMENT_COLORS_MAX = System.Enum.GetValues(typeof(ElementColor)).Length - 1;
    }

    public IElement createSimpleElement(ElementColor color = ElementColor.NONE)
    {
    	// The simple-element pool is injected directly instead of being looked up by key.
    	var element = elementSimplePool.GetInstance() as IElement;
    	EnsureElementColor(element, color);
    	return element;
    }

    public ElementColor EnsureColor(ElementColor defaultColor)
    {
    	// NONE means any color and is swapped for a random available one, which is still NONE
    	// while the list is empty.
    	return defaultColor == ElementColor.NONE ? RandomColor() : defaultColor;
    }

    public void EnsureColor(ref ElementColor color)
    {
    	color = EnsureColor(color);
    }

    public ElementColor RandomColor()
    {
    	var color = ElementColor.NONE;

    	var max = availableColors.Count;
    	if (max > 0)
    	{
    		// Unity's integer Random.Range excludes the upper bound, so with four colors the index
    		// is 0 to 3.
    		var index = Random.Range(0, max);
    		color = availableColors[index];
    	}

    	return color;
    }

    public IElement createJelly(int charge = 0)
    {
    	return createResistibleElement(ElementType.JELLY, charge);
    }

    public BoosterType randomStripeBoosterType()
    {
    	var boosterType = BoosterType.STRIPE_HORIZONTAL;
    	var probability = Random.Range(0.0f, 1.0f);
    	// Draws below 0.5 give vertical and the rest give horizontal.
    	if (probability < VERTICA_STRIPE_BOOSTER_PROBABILITY)
    		boosterType = BoosterType.STRIPE_VERTICAL;
		return boosterType;
    }

    public IElement createRandomStripeBooster()
    {
    	var boosterType = randomStripeBoosterType();
    	return createBooster(boosterType);
    }

    public IElement createBooster(BoosterType boosterType)
    {
    	var booster = getElementInstance(boosterType);
    	return booster;
    }

    public IElement createBush(int charge = 0)
    {
    	return createResistibleElement(ElementType.BLOCKER_BUSH, charge);
    }

    public IElement CreateChest(int charge = 0)
    {
    	return createResistibleElement(ElementType.CHEST, charge);
    }

    public IElement createStone(int charge = 0)
    {
    	return createResistibleElement(ElementType.BLOCKER_STONE, charge);
    }

	public IElement createStoneHead()
	{
		return createResistibleElement(ElementType.BLOCKER_STONE_HEAD, 0);
	}

	public IElement createDjembeDrum()
	{
		return createResistibleElement(ElementType.BLOCKER_DJEMBE_DRUM, 0);
	}

    public IElement CreateNest(int charge = 0)
	{
		return createResistibleElement(ElementType.EGG_NEST, charge);
	}

	public IElement CreateBubbleSponge()
	{
		// Bubble sponges start at charge 2 and safe boxes at 1; these creators take no charge
		// argument.
		return createResistibleElement(ElementType.BUBBLE_SPONGE, 2);
	}

	public ElementBubble CreateBubble()
	{
		return getElementInstance(ElementType.BUBBLE) as ElementBubble;
	}

    private IElement createResistibleElement(ElementType elementType, int charge = 0)
    {
    	IElement element = getElementInstance(elementType);
    	// Elements that are not resistible come back with no charge set.
    	var resistible = element as IElementResistible;
    	if (resistible != null)
    		resistible.initCharge(charge);
    	return element;
    }

    public IElement createCocos()
    {
    	return getElementInstance(ElementType.BLOCKER_COCOS);
    }

    public IElement createCage()
    {
    	return getElementInstance(ElementType.CAGE);
    }

	public IElement createSteelCage()
    {
    	return getElementInstance(ElementType.STEELCAGE);
    }

    public IElement createFlowerColor()
    {
    	return getElementInstance(ElementType.COLOR_FLOWER);
    }

    public void EnsureElementColor(IElement element, ElementColor defaultColor = ElementColor.NONE)
    {
    	var colorElement = element as IElementColorable;
    	if (colorElement != null)
    		colorElement.Color = EnsureColor(defaultColor);
    }

    public IPool getElementPool(object name)
    {
    	return injectionBinder.GetInstance<IPool>(name);
    }

    private IElement getElementInstance(object name)
    {
        IElement element = null;
        var pool = getElementPool(name);
        // With no pool for the key, the element comes from the binder under the same key, with no
        // pool involved.
        if (pool != null)
        {
        	element = pool.GetInstance() as IElement;
        }
        else
        {
        	element = injectionBinder.GetInstance<IElement>(name);
        }
        return element;
    }

    public List<ElementColor> GetAvaialableColors()
    {
        // Returns a copy, so callers can change it without touching the creator's list.
        return new List<ElementColor>(availableColors);
    }

    public void SetAvaialableColors(int[] collection)
	{
        availableColors.Clear();
        // Values from level data are cast without range checks. SetColorEnabled drops NONE and
        // repeats and keeps first-seen order, so {3, 1, 3} adds 3 then 1 unless one of them is
        // NONE.
        if(collection != null && collection.Length > 0)
        {
            foreach(int iColor in collection)
            {
                var color = (ElementColor)iColor;
                SetColorEnabled(color);
            }
        }
        else
        {
            // A null or empty array enables every color.
            for(var i = 0; i <= ELEMENT_COLORS_MAX; ++i)
            {
                SetColorEnabled((ElementColor)i);
            }
        }
	}

    private void SetColorEnabled(ElementColor color, bool enable = true)
	{
		// NONE is never added, so RandomColor returns NONE only when the list is empty.
		if(color != ElementColor.NONE)
		{
			if (enable)
			{
				if (!availableColors.Contains(color))
				{
					availableColors.Add(color);
				}
			}
			else
			{
				availableColors.Remove(color);
			}
		}
	}

	public IElement CreateJellyChain(int charge)
	{
		return createResistibleElement(ElementType.JELLY_CHAIN, charge);
	}

	public IElement CreateFruitPlate()
	{
		return getElementInstance(ElementType.FRUIT_PLATE);
	}

	public IElement CreateStoneRock(int charge = 0)
	{
		return createResistibleElement(ElementType.STONE_ROCK, charge);
	}

	public IElement CreateSteelPlate()
	{
		return createResistibleElement(ElementType.STEEL_PLATE, 0);
	}

	public IElement CreateBookshelf()
	{
		return createResistibleElement(ElementType.BOOKSHELF);
	}

	public HDElementBook CreateBook(ElementColor color = ElementColor.NONE)
	{
		// If the instance is not an HDElementBook the cast gives null, and EnsureElementColor then
		// leaves it alone.
		var book = getElementInstance(ElementType.BOOK) as HDElementBook;
    	EnsureElementColor(book, color);
		return book;
	}

	public IElement CreateSafeBox()
	{
		return createResistibleElement(ElementType.SAFEBOX, 1);
	}

	public HDElementSafeBoxRing CreateSafeBoxRing()
	{
		return getElementInstance(ElementType.SAFEBOX_RING) as HDElementSafeBoxRing;
	}
}
