/*
 * Shows the variant picker for one piece of stuff: Open copies the stuff's three preview sprites
 * into the preview images, marks its current variant and plays a short punch animation. Clicking
 * an item makes that variant active on the stuff, moves the selection marker to that item and
 * tells the room root; OK passes the stuff to the root to accept. Each real change of visibility
 * is reported to the room root.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public sealed class HDStuffBrowser : MonoBehaviour
{
    [Serializable]
    struct StuffPreview
    {
        public Image item1;
        public Image item2;
        public Image item3;
    }

    [SerializeField]
    StuffPreview preview;

    [SerializeField]
    Transform variantSelector;

    [SerializeField]
    GameObject okButton;

    HDRoomStuffView stuffView;

    const int FIRST_ITEM = 0;
    const int SECOND_ITEM = 1;
    const int THIRD_ITEM = 2;
    
    void Awake()
    {
        // Starting hidden also reports the hidden state to the room root if it already exists.
        SetActive(false);
    }

    public void OnFirstItemClick()
    {
        OnItemClicked(FIRST_ITEM);
    }

    public void OnSecondItemClick()
    {
        OnItemClicked(SECOND_ITEM);
    }

    public void OnThirdItemClick()
    {
        OnItemClicked(THIRD_ITEM);
    }

    /// <summary>
    /// The stuff view is updated before the root is notified, so the root sees the new variant.
    /// </summary>
    void OnItemClicked(int index)
    {
        SelectStuffVariant(index);
        HDRoomRoot.instance.OnStuffVariantSelected(stuffView, index);
    }

    private void SelectStuffVariant(int index)
    {
        if (stuffView != null)
        {
            stuffView.SetVariantActive(index);

            // The marker keeps its local offset but moves under the clicked item's parent; with no
            // preview image for that index it stays under its current parent.
            Transform newParent = variantSelector.parent;
            if (index == FIRST_ITEM && preview.item1 != null)
            {
                newParent = preview.item1.transform.parent;
            }
            else if (index == SECOND_ITEM && preview.item2 != null)
            {
                newParent = preview.item2.transform.parent;
            }
            else if (index == THIRD_ITEM && preview.item3 != null)
            {
                newParent = preview.item3.transform.parent;
            }
            Vector3 localPosition = variantSelector.localPosition;
            variantSelector.SetParent(newParent);
            variantSelector.localPosition = localPosition;
        }
    }

    public void Close()
    {
        SetActive(false);
    }

    public void OnOK()
    {
        if (HDRoomRoot.instance != null)
        {
            HDRoomRoot.instance.AcceptStuffChanges(stuffView);
        }
    }

    public bool GetActive()
    {
        return gameObject != null ? gameObject.activeSelf : false;
    }

    public void Open(HDRoomStuffView roomStuffView)
    {
        stuffView = roomStuffView;
        if (stuffView != null)
        {
            if (preview.item1 != null)
            {
                SetVariantPreview(preview.item1, stuffView.preview.variant1);
            }
            if (preview.item2 != null)
            {
                SetVariantPreview(preview.item2, stuffView.preview.variant2);
            }
            if (preview.item3 != null)
            {
                SetVariantPreview(preview.item3, stuffView.preview.variant3);
            }

            // This calls SetVariantActive with active true, so the stored variant becomes visible
            // on the stuff, or variant 0 when none was chosen.
            SelectStuffVariant(stuffView.GetVariant());
        }
        SetActive(true);

        PlayAppearsAnimation();
    }

    private void PlayAppearsAnimation()
    {
        transform.DOPunchScale(new Vector3(0.06f, 0.06f, 0.06f), 0.25f, 5, 1).SetEase(Ease.InBack);
    }

    void SetVariantPreview(Image currentImage, Sprite newImage)
    {
        currentImage.sprite = newImage;
        if (newImage != null)
        {
            // The image is sized to the sprite's rect in pixels; a null sprite keeps the previous
            // size.
            currentImage.rectTransform.sizeDelta = newImage.rect.size;
        }
    }

    void SetActive(bool value = true)
    {
        // Nothing happens, and the root is not notified, when the state already matches.
        if (gameObject != null
            && gameObject.activeSelf != value)
        {
            gameObject.SetActive(value);

            if (HDRoomRoot.instance != null)
            {
                HDRoomRoot.instance.OnStuffBrowserActive(gameObject.activeSelf);
            }
        }
    }
}
