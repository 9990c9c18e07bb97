/*
 * Shared full-screen dimming image that fades in and out around popups. The first HDShroudView to
 * wake becomes the static instance. The static FadeIn and FadeOut calls go to that instance, or
 * just run the callback when there is none. A reference count makes nested popups share one
 * shroud: only the first FadeIn and the last FadeOut animate, while other calls just change the
 * count and run their callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public sealed class HDShroudView : MonoBehaviour {
	private const float FADE_DURATION = 0.25f;

	public static HDShroudView instance;

	private Image image;
	private float initialOpacity;
	private float opacity;

	private int references;

	private static bool shroudIsEnabled = true;

	private void Awake() {
		if (instance == null) 
		{
			instance = this;
		}
			
		
		image = GetComponent<Image>();
		if (image != null)
		{
			image.raycastTarget = true;
			// The alpha set in the editor becomes the default target opacity, and the image starts
			// hidden.
			opacity = initialOpacity = image.color.a;   //sets the initial value for opacity
			 
			SetVisible(false);
		}
	}

	public static void FadeIn(TweenCallback onComplete=null, float? opacity=null) {
		if (instance != null) {
			// A custom opacity applies only to this fade-in. FadeOut restores the initial opacity
			// after its own fade completes.
			instance.SetOpacity( opacity != null ? (float)opacity : instance.initialOpacity );
            instance.StartFade(true, onComplete);
        } else {
            onComplete?.Invoke();
		}
	}

    public static void FadeOut(TweenCallback onComplete=null) { 
		if (instance != null) {
            instance.StartFade(false, delegate {
				instance.SetOpacity( instance.initialOpacity );
                onComplete?.Invoke();
			});
        } else {
            onComplete?.Invoke();
		}
	}

    private void StartFade(bool inOrOut, TweenCallback onComplete) {
		if ( shroudIsEnabled ) {
			StartCoroutine(CoroutineFade(inOrOut, onComplete));
		} else {
            onComplete?.Invoke();
		}
	}

	public bool GetVisible() {
		return image.enabled;
	}

    private void SetOpacity(float? newOpacity=null) {
        opacity = newOpacity ?? initialOpacity;
	}

    private void SetVisible(bool value=true) { image.enabled = value; }


    private IEnumerator CoroutineFade(bool fadeIn, TweenCallback onComplete) {
        // Fade-out decrements first, so only the last closing popup fades the image away; fade-in
        // increments first, so only the first opening popup animates.
        if (!fadeIn) {
			references--;
        } else {
			references++;
        }
        if (references == (fadeIn ? 1 : 0)) { // prevent second opacity value being used during a fade, so nested shrouds don't effect each others opacity values
            SetVisible(true);

            Action<float> fadeOpacity = delegate (float t) {
                Color _color = image.color;
				// Multiplying by 4 is 1 / FADE_DURATION, so t runs from 0 to 0.25 and alpha sweeps
				// from 0 to opacity. For example, with opacity 0.6 and t = 0.1, fade-in gives 0.24
				// and fade-out gives 0.36.
				_color.a = (fadeIn ? t : FADE_DURATION - t) * 4 * opacity;
                image.color = _color;
			};

			float startedTime = Time.time;
			float elapsed = 0;

			while (elapsed < FADE_DURATION) {
				fadeOpacity(elapsed);
				yield return new WaitForEndOfFrame();
                elapsed = Time.time - startedTime;
			}

			// The loop can end before reaching FADE_DURATION exactly, so the end alpha is applied
			// once more. Fade-in ends at full opacity and fade-out at zero.
			fadeOpacity(FADE_DURATION);

            SetVisible(fadeIn);
        }
        // The callback runs whether or not this call animated, so callers waiting on a nested fade
        // still continue.
        onComplete?.Invoke();
	}
}
