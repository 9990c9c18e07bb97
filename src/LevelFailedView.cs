/*
 * Level-failed popup that watches PlayerLife from Start to OnDestroy and redraws a row of hearts
 * whenever the life count changes, animating the one heart lost or gained. OnReplay goes through
 * the model's replay request. Replay and OnQuit show the loading screen, then hide or cancel the
 * popup before replaying or rolling back the level.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelFailedView : PopupView, ObserverInterface
{
	[Inject]
	public ModelInterface modelInterface { get; set; }
	/// <summary>
	/// Starts at 5, so the first UpdateLife with fewer lives animates a loss.
	/// </summary>
	private int prevLife = 5;
	public TextMeshProUGUI levelText;
	public GameObject[] hearts;
	[HideInInspector]
	public int levelNumber;
	[Inject]
	public PlayerLife playerLife { get; set; }

	protected override void Start()
	{
		base.Start();
		playerLife.Attach(this);
	}

	protected override void OnDestroy()
	{
		playerLife.Detach(this);
		base.OnDestroy();
	}

	public void Show(int levelNumber, int life)
	{
		this.levelNumber = levelNumber;
		levelText.text = "Level " + levelNumber;

		// Hearts are set before the base Show so they are in place as the popup appears;
		// ShowInsert is then called on a Java class through Unity's Android bridge.
		UpdateLife(life);
		base.Show(null);

		
		AndroidJavaObject javaClass = new AndroidJavaClass("com.lin.sdk.ad.AdManager");//创建java类
		javaClass.CallStatic("ShowInsert");
	}

	public void OnReplay()
	{
		modelInterface.requestLevelReplay();
	}

	public void Replay()
	{
		LoadingView.SetVisible(true);
		Hide(LevelReplay);
	}

	/// <summary>
	/// Shows the loading screen on every hide, including the one started by Replay.
	/// </summary>
	public override void Hide(TweenCallback callback)
	{
		LoadingView.SetVisible(true);
		base.Hide(callback);
	}

	public void OnQuit()
	{
		LoadingView.SetVisible(true);
		OnCancel(RollbackLevel);
	}

	public void RollbackLevel()
	{
		modelInterface.rollbackLevel();
	}

	public void LevelReplay()
	{
		modelInterface.replayLevel();
	}

	/// <summary>
	/// Only the heart at the boundary animates, even when several change at once. Losing from 5 to
	/// 3 shows hearts 0-2, fades out heart 3 and hides heart 4. Gaining from 2 to 3 shows hearts
	/// 0-1 and grows in heart 2. An equal count changes nothing.
	/// </summary>
	public void UpdateLife(int life)
	{
		if (prevLife > life)
		{
			for (int i = 0; i < hearts.Length; i++)
			{
				if (i == life)
				{
					// Coroutines are started by name, so renaming AnimateLosingLife or
					// AnimateGainingLife breaks these calls without a compile error.
					StartCoroutine("AnimateLosingLife", hearts[i]);
				}
				else if (i < life)
				{
					hearts[i].transform.localScale = Vector3.one;
					hearts[i].GetComponent<Image>().color = Color.white;
					hearts[i].SetActive(true);
				}
				else
				{
					hearts[i].SetActive(false);
				}
			}
		}
		else if (prevLife < life)
		{
			for (int i = 0; i < hearts.Length; i++)
			{
				if (i == life - 1)
				{
					StartCoroutine("AnimateGainingLife", hearts[i]);
				}
				else if (i < life - 1)
				{
					hearts[i].transform.localScale = Vector3.one;
					hearts[i].GetComponent<Image>().color = Color.white;
					hearts[i].SetActive(true);
				}
				else
				{
					hearts[i].SetActive(false);
				}
			}
		}
		prevLife = life;
	}

	/// <summary>
	/// After a 0.35 s pause, the heart fades from opaque to clear over one second while growing to
	/// double size, then is hidden.
	/// </summary>
	System.Collections.IEnumerator AnimateLosingLife(GameObject g)
	{
		yield return new WaitForSeconds(0.35f);
		var startedTime = Time.time;
		g.SetActive(true);
		var image = g.GetComponent<Image>();

		while (true)
		{
			if (Time.time - startedTime >= 1f)
			{
				g.SetActive(false);
				break;
			}
			var elapsedTime = Time.time - startedTime;
			image.color = new Color(1f, 1f, 1f, 1f - elapsedTime);
			g.transform.localScale = Vector3.one * (1 + elapsedTime * 1f);

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Over one second the heart fades in while shrinking from about double size toward unit scale,
	/// ending fully opaque.
	/// </summary>
	System.Collections.IEnumerator AnimateGainingLife(GameObject g)
	{
		var startedTime = Time.time;
		g.SetActive(true);
		var image = g.GetComponent<Image>();

		while (true)
		{
			if (Time.time - startedTime >= 1f)
			{
				image.color = new Color(1f, 1f, 1f, 1f);
				break;
			}
			var elapsedTime = Time.time - startedTime;
			image.color = new Color(1f, 1f, 1f, elapsedTime);
			g.transform.localScale = Vector3.one * (1 + (1 - elapsedTime) * 1f);

			yield return new WaitForEndOfFrame();
		}

	}

	/// <summary>
	/// Explicit implementation, reached only through ObserverInterface; notifications from subjects
	/// other than playerLife are ignored.
	/// </summary>
	void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
	{
		if (theChangedSubject == playerLife)
		{
			UpdateLife(playerLife.GetCount());
		}
	}
}
