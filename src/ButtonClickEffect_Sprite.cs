/*
 * Mouse-event version of the press feedback for sprites with colliders: the sprite scales to 90%
 * while held, is restored on release or exit, and plays the optional SFX on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonClickEffect_Sprite : MonoBehaviour
{
    public SFX sfx;

    Vector3 from = Vector3.one;
    Vector3 to = Vector3.one * 0.9f;
    bool isPressing = false;

    public void OnMouseDown()
    {
        isPressing = true;
        // Skips the shrink while the pointer is over UI, so a press through an overlay leaves the
        // sprite at full size.
        if (!Utils.IsPointerOverUI())
            ScaleDown();
    }

    public void OnMouseUp()
    {
        isPressing = false;
        ScaleToDefault();
        // Sound plays on every mouse-up, whether or not the sprite was shrunk.
        if (sfx)
        {
            sfx.PlaySound();
        }
    }
    public void OnMouseEnter()
    {
        if (isPressing)
        {
            if (!Utils.IsPointerOverUI())
                ScaleDown();
        }
    }

    public void OnMouseExit()
    {
        ScaleToDefault();
    }

    void ScaleDown()
    {
        transform.localScale = to;
    }

    void ScaleToDefault()
    {
        transform.localScale = from;
    }
}
