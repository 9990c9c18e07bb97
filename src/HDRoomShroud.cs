/*
 * Keeps one screen-covering image that can be shown, hidden or given a sprite through a static
 * instance; the first shroud to wake claims the instance, and it starts hidden with raycastTarget
 * on, so it blocks input while shown.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public sealed class HDRoomShroud : MonoBehaviour
{
    public static HDRoomShroud Instance;

    private Image image;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        image = GetComponent<Image>();
        if (image != null)
        {
            image.raycastTarget = true;
            SetVisible(false);
        }
    }

    public void SetImage(Sprite sprite)
    {
        image.sprite = sprite;
    }

    public bool GetVisible()
    {
        return image.enabled;
    }

    public void SetVisible(bool value = true)
    {
        image.enabled = value;
    }
}
