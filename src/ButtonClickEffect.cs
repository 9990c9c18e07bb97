/*
 * Gives a UI element press feedback: its RectTransform shrinks to 90% while the pointer is held
 * and returns to full size on release or on exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonClickEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
    Vector3 from = Vector3.one;
    Vector3 to = Vector3.one * 0.9f;

    /// <summary>
    /// True from pointer down to pointer up. Re-entering during a held drag shrinks the element
    /// again, while a plain hover does not.
    /// </summary>
    bool isPressing = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressing = true;
        ScaleDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressing = false;
        ScaleToDefault();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isPressing)
        {
            ScaleDown();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Restores the size without clearing isPressing, which is what lets a later enter shrink
        // the element again.
        ScaleToDefault();
    }

    void ScaleDown()
    {
        GetComponent<RectTransform>().localScale = to;
    }

    void ScaleToDefault()
    {
        GetComponent<RectTransform>().localScale = from;
    }
}
