/*
 * Controls one piece of room furniture: an initial object plus up to three variant children found
 * by name, with the active variant shown once purchased. It owns the selector button that opens
 * its price list. Initialize sets the data, purchase state and shown variant; the root then
 * enables purchase, which also shows or hides the selector. It also positions and fills a price
 * label, and exposes values from its RoomStuff data with 0 or empty defaults when none is set.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public sealed class HDRoomStuffView : MonoBehaviour
{
    /// <summary>
    /// Sprites for the three variants, read by the stuff browser to fill its preview images.
    /// </summary>
    [Serializable]
    public struct StuffPreview
    {
        public Sprite variant1;
        public Sprite variant2;
        public Sprite variant3;
    }

    private const int VARIANT_COUNT = 3;

    [SerializeField]
    GameObject initialStuff = null;
    /// <summary>
    /// Found in Awake as direct children named Stuff-1 to Stuff-3; a missing child stays null and
    /// is skipped.
    /// </summary>
    GameObject stuffVariant1;
    GameObject stuffVariant2;
    GameObject stuffVariant3;

    [SerializeField]
    public StuffPreview preview;

    [SerializeField]
    HDRoomStuffSelectorView stuffSelector;
    [SerializeField]
    Transform stuffDetailPosition;

    private RoomStuff roomStuff;
    private bool stuffIsPurchased;
    private bool purchaseIsEnabled;
    private int activeVariantIndex;
    private bool isStarStuff = false;

    public void setStuffDetailPosition(Transform newStuffDetailPosition)
    {
        stuffDetailPosition = newStuffDetailPosition;
    }

    public void setStuffSelectorView(HDRoomStuffSelectorView newStuffSelector)
    {
        stuffSelector = newStuffSelector;
    }

    void Awake()
    {
        // Registering with the selector here lets its clicks route back to this view.
        if (stuffSelector != null)
        {
            stuffSelector.Initialize(this);
        }

        stuffVariant1 = Find("Stuff-1");
        stuffVariant2 = Find("Stuff-2");
        stuffVariant3 = Find("Stuff-3");
    }

    private GameObject Find(string n)
    {
        GameObject result = null;
        // Transform.Find with a plain name only searches direct children.
        var i = gameObject.transform.Find(n);
        if (i != null)
        {
            result = i.gameObject;
        }
        return result;
    }

    private void SetPriceLabelPosition(HDStuffPriceLabel priceLabel)
    {
        if (priceLabel != null && priceLabel.transform != null)
        {
            // The label goes to the detail position when set, else 2.3 units above the selector,
            // else the world origin; assigning a Vector2 to transform.position sets z to 0.
            Vector2 priceLabelPosition = Vector2.zero;
            if (stuffDetailPosition != null)
            {
                priceLabelPosition = stuffDetailPosition.transform.position;
            }
            else if (stuffSelector != null)
            {
                priceLabelPosition = stuffSelector.transform.position;
                priceLabelPosition.y += 2.3f;
            }
            // The highlight position is taken from the selector only when one is assigned.
            if (stuffSelector != null)
            {
                priceLabel.highlightPosition = stuffSelector.transform.position;
            }
            priceLabel.transform.position = priceLabelPosition;
        }
    }

    public string GetName()
    {
        return gameObject != null ? gameObject.name : string.Empty;
    }

    public int GetPrice()
    {
        return roomStuff != null ? roomStuff.price : 0;
    }

    public int GetStuffOrder()
    {
        return roomStuff != null ? roomStuff.purchaseOrder : 0;
    }

    public string GetDependentStuffName()
    {
        return roomStuff != null ? roomStuff.requiredStuff : string.Empty;
    }

    public bool GetPurchased()
    {
        return stuffIsPurchased;
    }

    public bool GetPurchaseEnabled()
    {
        return !stuffIsPurchased && purchaseIsEnabled;
    }

    public bool SetPurchaseEnabled(bool value)
    {
        // Enabling has no effect once purchased, and the selector is shown only while purchase is
        // enabled.
        purchaseIsEnabled = !stuffIsPurchased && value;
        SetSelectorActive(purchaseIsEnabled);
        return purchaseIsEnabled;
    }

    public bool IsStarStuff()
    {
        return isStarStuff;
    }

    public void Initialize(RoomStuff roomStuff, int variant, bool nonStarStuff = true)
    {
        this.roomStuff = roomStuff;

        // A variant other than NO_VARIANT means the stuff was bought; with NO_VARIANT all variants
        // stay hidden and the initial object shows.
        stuffIsPurchased = variant != HDRoomRoot.NO_VARIANT;
        SetVariantActive(variant, stuffIsPurchased);

        SetPurchaseEnabled(false);

        // The flag is stored inverted, so the default call marks the stuff as non-star.
        isStarStuff = !nonStarStuff;
    }

    public void SetVariantActive(int index, bool active = true)
    {
        // Indices outside 0 to 2 fall back to 0; for example index 5 with active true shows
        // Stuff-1 and hides the initial object.
        activeVariantIndex = index >= 0 && index <= VARIANT_COUNT-1 ? index : 0;

        if (stuffVariant1 != null)
        {
            stuffVariant1.SetActive(activeVariantIndex == 0 && active);
        }

        if (stuffVariant2 != null)
        {
            stuffVariant2.SetActive(activeVariantIndex == 1 && active);
        }

        if (stuffVariant3 != null)
        {
            stuffVariant3.SetActive(activeVariantIndex == 2 && active);
        }
        
        // The initial object is the opposite of active, so it shows only while no variant is
        // shown.
        if (initialStuff != null)
        {
            initialStuff.SetActive(!active);
        }
    }

    public int GetVariant()
    {
        if (activeVariantIndex < 0 || activeVariantIndex > VARIANT_COUNT-1)
        {
            activeVariantIndex = 0;
        }

        return activeVariantIndex;
    }

    private void SetSelectorActive(bool value = true)
    {
        if (stuffSelector != null)
        {
            stuffSelector.SetActive(value);
        }
    }

    public void SetPurchased(bool value = true)
    {
        if (!stuffIsPurchased)
        {
            stuffIsPurchased = true;
        }
        else if (!value)
        {
            stuffIsPurchased = false;
        }
    }

    public void UpdatePriceLabel(HDStuffPriceLabel priceLabel, bool priceInBeans)
    {
        if (priceLabel != null && roomStuff != null)
        {
            priceLabel.UpdateStuffName(roomStuff.localizationMsgId);
            priceLabel.UpdateStuffPrice(roomStuff.price, priceInBeans);
            SetPriceLabelPosition(priceLabel);
        }
    }

    /// <summary>
    /// Returns null when there is no active selector, so callers must check before chaining on the
    /// tween.
    /// </summary>
    public Tweener HighlightSelector()
    {
        Tweener result = null;
        if (stuffSelector != null && stuffSelector.GetActive())
        {
            result = stuffSelector.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.2f, 3, 1).SetEase(Ease.InBack);
        }
        return result;
    }

    public Vector3 GetSelectorPosition()
    {
        Vector3 result = Vector3.zero;
        if (stuffSelector != null)
        {
            result = stuffSelector.transform.position;
        }
        return result;
    }
}
