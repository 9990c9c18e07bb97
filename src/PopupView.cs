/*
 * Base for sliding and scaling popups sized against the canvas tagged MainCanvas. Awake finds that
 * canvas, and init scales the popup with AdjustLayout. Show then moves the popup off-screen and
 * tweens it in according to alignType. Hide tweens it back out, fades the shroud and destroys the
 * object before invoking the callback; OnDestroy removes the popup from the injected stack when it
 * is on top. The parameterless OnCancel uses the callback stored by SetOnCancel and goes through
 * the overridable overload.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.command.api;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

[RequireComponent(typeof(RectTransform))]
public abstract class PopupView : View
{
    /// <summary>
    /// Picks the entry and exit motion in Show and Hide and the scale rule in AdjustLayout.
    /// GEM_SHOP has no branch in any of them: it is not moved in, keeps scale 1, and Hide destroys
    /// it at once.
    /// </summary>
    public enum AlignType
    {
        CENTER,
        LEFT,
        RIGHT,
        LEFT_AND_RIGHT,
        STRETCH_HORIZONTALLY,
        MAIN_MENU,
        GEM_SHOP,
        ONE
    }

    public enum State { OPEN, CLOSED, BUSY }

    protected static float OPENING_DURATION = 0.5f;
    protected static float CLOSING_DURATION = 0.5f;

    [SerializeField]
    private AlignType alignType;
    protected DeviceOrientation currentOrientation;

    /// <summary>
    /// Set by the first SlideOut so repeated Hide calls start no second exit tween; it is never
    /// cleared because the object is then destroyed.
    /// </summary>
    protected bool isDestroying = false;
    protected State state;

    private GemMeterView gemMeterView;

    [Inject]
    public Stack<PopupView> popups { set; get; }

    protected Canvas mainCanvas;
    protected RectTransform mainCanvasTransform;

    TweenCallback onCancel;

    public virtual void init()
    {
        AdjustLayout();
        currentOrientation = Input.deviceOrientation;

        gemMeterView = FindObjectOfType<GemMeterView>();
    }


    protected override void Awake()
    {
        base.Awake();

        GameObject mainCanvasObject = GameObject.FindGameObjectWithTag("MainCanvas");
        // Without a tagged canvas, mainCanvasTransform stays null, and Show, Hide and AdjustLayout
        // all read its rect.
        if (mainCanvasObject != null)
        {
            mainCanvas = mainCanvasObject.GetComponent<Canvas>();
            mainCanvasTransform = mainCanvas?.GetComponent<RectTransform>();
        }

    }

    /// <summary>
    /// Forwards to the overload, so subclasses that override the overload also run on this path.
    /// </summary>
    public virtual void OnCancel()
    {
        OnCancel(onCancel);
    }

    public virtual void OnCancel(TweenCallback callback)
    {
        Hide(callback);
    }


    public virtual void Show(TweenCallback callback = null)
    {
        Rect rect = ( transform as RectTransform ).rect;
        Rect mainCanvasRect = mainCanvasTransform.rect;
        float scale = transform.localScale.y;

        // Each call adds 1 to the local z, and every start and target below keeps that z.
        transform.localPosition = transform.localPosition + Vector3.forward;

        if (alignType == AlignType.CENTER || alignType == AlignType.ONE)
        {
            transform.localPosition = new Vector3(-mainCanvasRect.width, 0, transform.localPosition.z);
            SlideIn(new Vector3(0, 0, transform.localPosition.z), OPENING_DURATION, Ease.OutBack, callback);
        }
        else if (alignType == AlignType.LEFT)
        {
            // The popup enters from the left and stops flush with the canvas's left edge. With a
            // 1000-wide canvas and a 400-wide popup at scale 1, it starts at x -1300 and ends at
            // -300, with its left edge at -500.
            transform.localPosition = new Vector3(-mainCanvasRect.width * 1.5f + rect.width * scale * 0.5f, 0, transform.localPosition.z);
            SlideIn(new Vector3(-mainCanvasRect.width * 0.5f + rect.width * scale * 0.5f, 0, transform.localPosition.z), OPENING_DURATION, Ease.OutSine, callback);
        }
        else if (alignType == AlignType.RIGHT)
        {
            transform.localPosition = new Vector3(mainCanvasRect.width * 1.5f - rect.width * scale * 0.5f, 0, transform.localPosition.z);
            SlideIn(new Vector3(mainCanvasRect.width * 0.5f - rect.width * scale * 0.5f, 0, transform.localPosition.z), OPENING_DURATION, Ease.OutSine, callback);
        }
        else if (alignType == AlignType.LEFT_AND_RIGHT)
        {
            // The scale AdjustLayout set is saved as the target, so init must run before Show.
            transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
            Vector3 toScale = transform.localScale;
            transform.localScale = Vector3.zero;
            ScaleIn(toScale, OPENING_DURATION, Ease.OutBack, callback);
        }
        else if (alignType == AlignType.STRETCH_HORIZONTALLY)
        {
            transform.localPosition = new Vector3(0, -50, transform.localPosition.z);
            Vector3 toScale = transform.localScale;
            transform.localScale = new Vector3(0, 0);
            ScaleIn(toScale, OPENING_DURATION, Ease.OutBack, callback);
        }
        else if (alignType == AlignType.MAIN_MENU)
        {
            // Also moved up so the popup's top edge meets the canvas top.
            transform.localPosition = new Vector3(-mainCanvasRect.width * 1.5f + rect.width * scale * 0.5f, mainCanvasRect.height * 0.5f - rect.height * scale * 0.5f, transform.localPosition.z);
            SlideIn(new Vector3(-mainCanvasRect.width * 0.5f + rect.width * scale * 0.5f, mainCanvasRect.height * 0.5f - rect.height * scale * 0.5f, transform.localPosition.z), OPENING_DURATION, Ease.OutSine, callback);
        }

        AudioManager.Play( SFX.Type.POPUP_IN );
    }

    // Slide In Popups
    protected virtual void SlideIn(Vector3 endPosition, float duration, Ease easeType, TweenCallback callback)
    {
        // The move starts only once the shroud has faded in, so the callback fires after both.
        HDShroudView.FadeIn(() => transform.DOLocalMove(endPosition, duration).SetEase(easeType).OnComplete(callback));
    }

    protected void ScaleIn(Vector3 toScale, float duration, Ease easeType, TweenCallback callback)
    {
        // Unlike SlideIn, this does not fade the shroud in.
        transform.DOScale(toScale, duration).SetEase(easeType).OnComplete(callback);
    }

    public virtual void Hide(TweenCallback callback = null)
    {
        Rect rect = ( transform as RectTransform ).rect;
        Rect mainCanvasRect = mainCanvasTransform.rect;
        float scale = transform.localScale.x;

        if (alignType == AlignType.LEFT)
        {
            SlideOut(new Vector3(-mainCanvasRect.width * 1.5f + rect.width * scale * 0.5f, 0, transform.localPosition.z), CLOSING_DURATION, Ease.InSine, callback);
        }
        else if (alignType == AlignType.RIGHT)
        {
            SlideOut(new Vector3(mainCanvasRect.width * 1.5f - rect.width * scale * 0.5f, 0, transform.localPosition.z), CLOSING_DURATION, Ease.InSine, callback);
        }
        else if (alignType == AlignType.CENTER)
        {
            // CENTER and ONE leave to the right, the side opposite their entry.
            SlideOut(new Vector3(mainCanvasRect.width, 0, transform.localPosition.z), CLOSING_DURATION, Ease.InBack, callback);
        }
        else if (alignType == AlignType.ONE)
        {
            SlideOut(new Vector3(mainCanvasRect.width, 0, transform.localPosition.z), CLOSING_DURATION, Ease.InBack, callback);
        }
        else if (alignType == AlignType.LEFT_AND_RIGHT)
        {
            // The scaled layouts leave upward by one canvas height.
            SlideOut(new Vector3(0, mainCanvasRect.height, transform.localPosition.z), CLOSING_DURATION, Ease.InBack, callback);
        }
        else if (alignType == AlignType.STRETCH_HORIZONTALLY)
        {
            SlideOut(new Vector3(0, mainCanvasRect.height, transform.localPosition.z), CLOSING_DURATION, Ease.InBack, callback);
        }
        else if (alignType == AlignType.MAIN_MENU)
        {
            SlideOut(new Vector3(-mainCanvasRect.width * 1.5f + rect.width * scale * 0.5f, mainCanvasRect.height * 0.5f - rect.height * scale * 0.5f, transform.localPosition.z), CLOSING_DURATION, Ease.InSine, callback);
        }
        else
        {
            // Reached only by GEM_SHOP: destroyed without a tween or shroud fade, and the callback
            // is not invoked.
            Destroy(gameObject);
        }

        AudioManager.Play( SFX.Type.POPUP_OUT );
    }

    // Slide Out Popups
    protected virtual void SlideOut(Vector3 toPos, float duration, Ease easeType, TweenCallback callback = null)
    {
        if (!isDestroying)
        {
            isDestroying = true;
            // The order is slide, then shroud fade-out, then destroy, then callback.
            transform.DOLocalMove(toPos, duration).SetEase(easeType).OnComplete(() =>
            {
                HDShroudView.FadeOut(() => {
                    Destroy(gameObject);
                    callback?.Invoke();
                });
            });
        }
    }

    public virtual void UseLandscapeLayout()
    {
        AdjustLayout();
    }

    public virtual void UsePortraitLayout()
    {
        AdjustLayout();
    }

    public virtual void AdjustLayout()
    {
        Rect rectPopup = ( transform as RectTransform ).rect;
        Rect mainCanvasRect = mainCanvasTransform.rect;

        // A popup reporting zero size is measured as the full canvas.
        if (rectPopup.size == Vector2.zero)
            rectPopup.size = mainCanvasRect.size;

        float ratio = 1;

        if (alignType == AlignType.ONE)
        {
            ratio = 1;
        }
        else if (alignType == AlignType.CENTER)
        {
            // Fits the popup to 80% of canvas height: a 1920-high canvas and a 1200-high popup
            // give 1.28.
            ratio = mainCanvasRect.height * 0.8f / rectPopup.height;
        }
        else if (alignType == AlignType.LEFT || alignType == AlignType.RIGHT)
        {
            ratio = mainCanvasRect.height / rectPopup.height;
        }
        else if (alignType == AlignType.LEFT_AND_RIGHT)
        {
            // Height is at least 400 units or 40% of the canvas, and the Left Side and Right Side
            // panels fill the leftover width. With a 1080 by 1920 canvas, a 600-high popup and a
            // 600-wide Background, ratio is 1.28, widthAfter is 843.75 and each side is 121.875
            // wide.
            ratio = Mathf.Max(400, mainCanvasRect.height * 0.4f) / rectPopup.height;
            float widthAfter = mainCanvasRect.width / ratio;
            GameObject bg = transform.Find("Background").gameObject;
            float bgWidth = bg.GetComponent<RectTransform>().rect.width;
            GameObject leftSide = bg.transform.Find("Left Side").gameObject;
            GameObject rightSide = bg.transform.Find("Right Side").gameObject;
            float sepWidth = (widthAfter - bgWidth) / 2;
            leftSide.GetComponent<RectTransform>().sizeDelta = new Vector2(sepWidth, rectPopup.height);
            rightSide.GetComponent<RectTransform>().sizeDelta = new Vector2(sepWidth, rectPopup.height);

            // Each side sits flush against the Background, offset from the centre by half the
            // Background width plus half its own.
            leftSide.transform.localPosition = new Vector3(-(bgWidth + sepWidth) * 0.5f, 0, 0);
            rightSide.transform.localPosition = new Vector3((bgWidth + sepWidth) * 0.5f, 0, 0);
        }
        else if (alignType == AlignType.STRETCH_HORIZONTALLY)
        {
            ratio = Mathf.Max(400, mainCanvasRect.height * 0.4f) / rectPopup.height;
            // Caps the scale so the scaled popup is no wider than the canvas.
            ratio = Mathf.Min(ratio, mainCanvasRect.width / rectPopup.width);
            float widthAfter = mainCanvasRect.width / ratio;
            GameObject bg = transform.Find("Background").gameObject;
            // The Background width is in unscaled units, so after scaling by ratio it spans the
            // canvas width.
            bg.GetComponent<RectTransform>().sizeDelta = new Vector2(widthAfter, rectPopup.height);
        }
        else if (alignType == AlignType.MAIN_MENU)
        {
            // Landscape uses 1.5 times the height-fit scale.
            if (Utils.IsLandscape()) ratio = mainCanvasRect.height * 1 / rectPopup.height * 1.5f;
            else ratio = mainCanvasRect.height * 1 / rectPopup.height;

            foreach (ScrollRect t in transform.GetComponentsInChildren<ScrollRect>())
            {
                // Viewports are set to the canvas height in unscaled units, so after scaling they
                // span the canvas height.
                t.viewport.sizeDelta = new Vector2(t.viewport.sizeDelta.x, mainCanvasRect.height / ratio);
            }
        }
        transform.localScale = Vector3.one * ratio;
    }

    protected void SetGemMeterVisible(bool value = true)
    {
        if (gemMeterView != null)
        {
            gemMeterView.SetVisible(value);
        }
    }

    protected void GemMeterExecutePendingAnimationIfAny()
    {
        // Searched again here because the meter may not have existed when init ran.
        if (gemMeterView == null)
        {
            gemMeterView = FindObjectOfType<GemMeterView>();
        }

        if (gemMeterView != null)
        {
            gemMeterView.ExecutePendingAnimationIfAny();
        }
    }

    protected override void OnDestroy()
    {
        // Pops only when this popup is on top; otherwise the stack is left as it is.
        if (popups != null && popups.Count > 0 && popups.Peek() == this)
        {
            popups.Pop();
        }
        base.OnDestroy();
    }

    public void SetOnCancel(TweenCallback callback)
    {
        onCancel = callback;
    }
}
