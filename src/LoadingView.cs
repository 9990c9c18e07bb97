/*
 * Persistent loading overlay reached through static methods on a single instance. The first copy
 * survives scene loads; any later copy destroys itself and points the kept canvas at the new
 * scene's main camera. SetVisible runs a coroutine that fades the paint roller in over 0.25 s or
 * out over 0.40 s. The backdrop turns on before fading in and off only after fading out, and
 * IsVisible reads the backdrop. The progress bar can only be shown while the overlay is visible.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using TMPro;

[RequireComponent(typeof(Canvas))]
public sealed class LoadingView : MonoBehaviour
{
	public static LoadingView instance;

	[SerializeField]
	Image backdrop;

	[SerializeField]
	Image paintRoller;
	Tween paintRollerPunch;

	Canvas canvas;

	private static object singletonLock = new object();

	private const float SHOWING_DURATION = 0.25f;
	private const float HIDING_DURATION = 0.40f;

	[SerializeField]
	private Slider ProgressBar;

	[SerializeField]
	private TextMeshProUGUI ProgressStatus;

	void Awake()
	{
		lock (singletonLock)
		{
			if (instance == null)
			{
				DontDestroyOnLoad(gameObject);
				instance = this;
				this.canvas = GetComponent<Canvas>();
				return;
			}
			else
			{
				Destroy(gameObject);
				instance.canvas.worldCamera = Camera.main;
				return;
			}
		}
	}

	void Start()
	{
		// Loops without end (-1) and is played or paused by the visibility coroutine instead of
		// being recreated.
		paintRollerPunch = paintRoller.transform.DOPunchPosition(Vector3.up * 40, 2f, 1, 1f).SetEase(Ease.InSine).SetLoops(-1);
	}

	public static void SetVisible(bool value = true)
	{
		// A request matching the current backdrop state is ignored, so no second fade starts.
		if (instance != null && instance.backdrop.gameObject.activeInHierarchy != value)
			instance.StartCoroutine(instance.CoroutineSettingVisible(value));
	}

	public static bool IsVisible()
	{
		return ( instance != null && instance.backdrop.gameObject.activeInHierarchy == true );
	}

	IEnumerator CoroutineSettingVisible(bool value)
	{
		if (value)
		{
			paintRollerPunch.Play();
			backdrop.gameObject.SetActive( value );
			paintRoller.gameObject.SetActive( value );
		}

		var duration = value ? SHOWING_DURATION : HIDING_DURATION;
		var started = Time.time;

		var time = 0f;
		while (time < duration)
		{
			var color = Color.white;
			// Alpha follows elapsed time: 0.125 s into a 0.25 s show gives 0.5, and 0.1 s into a
			// 0.40 s hide gives 0.75.
			color.a = value ? ( time / duration ) : ( 1f - time / duration );
			paintRoller.color = color;
			yield return new WaitForEndOfFrame();

			time = Time.time - started;
		}

		var finalColor = new Color(1f, 1f, 1f, value ? 1 : 0);
		paintRoller.color = finalColor;

		if (!value)
		{
			// Must run while the backdrop is still active, because SetProgressVisible does nothing
			// once IsVisible is false.
			SetProgressVisible( value );

			backdrop.gameObject.SetActive( value );
			paintRoller.gameObject.SetActive( value );
			paintRollerPunch.Pause();
		}
	}


	public static void SetProgressVisible(bool value = true)
	{
		if (IsVisible())
		{
			instance.ProgressBar?.gameObject.SetActive( value );
		}
	}

	public static void SetProgress(float progress)
	{
		if (instance != null && Mathf.Abs( progress - instance.ProgressBar.value ) > Mathf.Epsilon)
		{
			instance.ProgressBar.value = progress;
			// A progress of 0.5 shows as 50%.
			instance.ProgressStatus.SetText( "{0:0}%", progress * 100 );
		}
	}
}
