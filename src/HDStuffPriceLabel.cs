/*
 * Floating label for a room item that shows its localized name, a price row with a coin or bean
 * icon, and a glow effect at highlightPosition. Open binds the label to an HDRoomStuffView, lets
 * that view fill it through UpdatePriceLabel, shows it and starts the glow; Close hides both.
 * Clicking the label switches the room root to the stuff browser for the bound view. Awake hides
 * the label at startup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class HDStuffPriceLabel : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private HDTextLocalization stuffName;

    [SerializeField]
    private GameObject stuffPriceRow;

    [SerializeField]
    private TextMeshProUGUI stuffPrice;

    private HDRoomStuffView stuffView;

    [SerializeField]
    private GameObject glowFX;

    [SerializeField]
    private GameObject coinIcon;

    [SerializeField]
    private GameObject beanIcon;

    public Vector3 highlightPosition;

    private void Awake()
    {
        SetActive(false);
    }

    public bool GetActive()
    {
        return gameObject != null? gameObject.activeSelf : false;
    }

    private void SetActive(bool value = true)
    {
        if(gameObject != null)
        {
            gameObject.SetActive(value);
        }
    }

    public void UpdateStuffName(string value)
    {
        if (stuffName != null)
        {
            stuffName.SetText(value, HDLocalization.Domain.ROOM_ITEMS);
        }
    }

    public void UpdateStuffPrice(int value, bool priceInBeans)
    {
        if (stuffPriceRow != null)
        {
			// A price of zero or less hides the whole price row, so the item shows only its name,
			// and the price text is left as it was.
			bool isVisible = value > 0;
			stuffPriceRow.SetActive(isVisible);

            if (isVisible == true && stuffPrice != null)
            {
                stuffPrice.text = value.ToString();
            }

            beanIcon?.SetActive(priceInBeans);

            coinIcon?.SetActive(!priceInBeans);
        }
    }

    public void Open(HDRoomStuffView roomStuffView, bool priceInBeans)
    {
        if(roomStuffView != null)
        {
            stuffView = roomStuffView;
            roomStuffView.UpdatePriceLabel(this, priceInBeans);
            SetActive(true);
            Highlight();
        }
    }

    private void Highlight(bool value = true)
    {
        if(glowFX)
        {
            // Stopping first makes a repeat Open restart the particles at the new position instead
            // of continuing the old run.
            glowFX.GetComponent<ParticleSystem>().Stop();
            glowFX.SetActive(value);
            if (value)
            {
                // z is forced to 0 before placing the glow; the caller-set x and y are kept.
                highlightPosition.z = 0;
                glowFX.transform.position = highlightPosition;
                glowFX.GetComponent<ParticleSystem>().Play();
            }
            
        }
    }

    public void Close()
	{
		SetActive(false);
        Highlight(false);
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (stuffView != null)
        {
            HDRoomRoot.instance.SetMode(Mode.STUFF_BROWSER, stuffView);
        }
    }
}
