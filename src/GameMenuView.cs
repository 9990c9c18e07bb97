/*
 * Runs a small fan-out menu behind a settings button. Each click of the button flips the menu. On
 * open, the shroud turns on and the music, sound and home buttons slide out from the settings
 * button to their own anchor points. On close, they slide back and hide. The two toggles read and
 * write the AudioBGM and AudioSFX muted flags, and the home button either raises a configured
 * event or quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using strange.extensions.mediation.impl;

using System.Security.Cryptography;

public class GameMenuView : View {
	[SerializeField] private GameObject gShroud;
	[SerializeField] private Toggle toggleSFX;
	[SerializeField] private Transform sfxAnchor;
	[SerializeField] private Toggle toggleBGM;
	[SerializeField] private Transform bgmAnchor;
	[SerializeField] private GameObject gHome;
    [SerializeField] private Transform homeAnchor;
    [SerializeField] private Button bSettings;
	[SerializeField] private UnityEvent onHome;

	private bool visible;

	protected override void Awake() {
		// All three menu buttons start stacked on the settings button, so the first open slides
		// them out from there instead of from their layout positions.
		toggleSFX.transform.position = bSettings.transform.position;
		toggleBGM.transform.position = gHome.transform.position = bSettings.transform.position;
	}
	
    protected override void Start()
    {
        base.Start();
		// A toggle that is on means muted, so each toggle starts from the current muted flag.
		toggleBGM.isOn = AudioBGM.muted;
		toggleSFX.isOn = AudioSFX.muted;
	}

	public void OnSettingsClicked() {
        SetVisible(!visible);
	}

	/// <summary>
	/// On open, the shroud turns on before the buttons move out. On close, the buttons start moving
	/// back and the shroud turns off at once, without waiting for those tweens.
	/// </summary>
	protected virtual void SetVisible(bool value=true) {
		visible = value;
		if (value) {
			gShroud.SetActive(value);
			SetButtonVisible(toggleBGM.gameObject, bgmAnchor, value);
			SetButtonVisible(toggleSFX.gameObject, sfxAnchor, value);
			SetButtonVisible(gHome, homeAnchor, value);
        } else {
			SetButtonVisible(toggleBGM.gameObject, bSettings.transform, value);
			SetButtonVisible(toggleSFX.gameObject, bSettings.transform, value);
			SetButtonVisible(gHome, bSettings.transform, value);
			gShroud.SetActive(value);
		}
	}

	private void SetButtonVisible(GameObject button, Transform anchor, bool visible) {
		// Stops any tween still running on this button, so rapid clicks do not leave two moves
		// pulling the button to different targets.
		button.transform.DOKill();
        if (visible) {
			button.SetActive(visible);
		}
		// OutBack overshoots the anchor slightly on the way out, and InBack pulls back slightly
		// before leaving. Either move takes 0.25 seconds.
		Tweener _tweener = button.transform.DOMove(anchor.position, 0.25f).SetEase(visible ? Ease.OutBack : Ease.InBack);
		if (!visible) {
			// A hidden button is deactivated only once it has reached the settings button, so it
			// stays visible for the whole closing move.
			_tweener.OnComplete(delegate() {
				button.SetActive(visible);
			});
		}
	}

	public void OnHomeButtonClicked() {
		SetVisible(false);
        // GetPersistentEventCount counts only listeners set up in the Inspector, so listeners
        // added at runtime with AddListener alone still lead to Application.Quit.
        if (onHome != null && onHome.GetPersistentEventCount() > 0) {
			onHome.Invoke();
        } else {
			Application.Quit();
		}
	}

	public void OnSFXButtonToggled() {
		AudioSFX.SetMuted(toggleSFX.isOn);
	}

	public void OnBGMButtonToggled() {
		AudioBGM.SetMuted(toggleBGM.isOn);
	}

	public void SetEnabled(bool value=true) {
		// Switching off the Button component stops clicks on the settings button but leaves it
		// drawn.
		if ( bSettings != null ) bSettings.enabled = value;
	}

}
