/*
 * Plays a reward reveal on a congratulations popup once the gift box is tapped. The box slides
 * down and plays its open animation. A coroutine then scales and tints the shine layers, flies
 * each reward item into a grid with staggered sounds, switches on three confetti systems half a
 * second apart, and finally pops the button in. Cancelling the popup first runs any pending gem
 * meter animation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public sealed class CoinQuestCongratsView : PopupView
{
	public SkeletonGraphic skeletonGraphic;

	public GameObject[] gShines;
	public GameObject[] gItems;
	public GameObject gButton;

	public ParticleSystem[] psConfettis;

	public GameObject gDescription;
	
	public AudioSource sfxOpen;
	public AudioSource[] sfxMatches;

	public void OnGiftBoxClicked()
	{
		gDescription.SetActive(false);
		
		// Cancels Invoke calls scheduled on the interval player component, then sets the
		// non-looping open animation on track 0.
		skeletonGraphic.gameObject.GetComponent<SpineGraphicPlayerWithInterval>().CancelInvoke();

		DOTween.Sequence().Append(skeletonGraphic.transform.DOLocalMove(new Vector3(0, -620), 0.25f));
		skeletonGraphic.AnimationState.SetAnimation(0, "open", false);

		StartCoroutine(AfterGiftBoxClicked());
	}

	public IEnumerator AfterGiftBoxClicked()
	{
		yield return new WaitForSeconds(1f);
		
		if (!AudioSFX.muted)
			sfxOpen.Play();

		for (int i = 0; i < gShines.Length; ++i)
		{
			// Index 0 and any index above 2 use alpha 0.375 and scale 1.8; index 1 uses 0.75 and
			// 1.5, and index 2 uses 1.0 and 1.2.
			float a = 0.375f;
			float s = 1.8f;

			if (i == 1)
			{
				a = 0.750f;
				s = 1.5f;
			}
			else if(i == 2)
			{
				a = 1.000f;
				s = 1.2f;
			}
			
			DOTween.Sequence().Append(
				gShines[i].transform.DOScale(Vector3.one * s, 0.5f).SetEase(Ease.OutBack));
			
			Image[] imgs = gShines[i].GetComponentsInChildren<Image>();
			
			foreach (Image img in imgs)
			{
				DOTween.Sequence().Append(
					img.DOColor(new Color(1f, 1f, 0f, a), 0.5f));
			}
		}

		yield return new WaitForSeconds(0.15f);

		for (int i = 0; i < gItems.Length; ++i)
		{
			// sfxMatches needs at least as many entries as gItems, with one sound per item by
			// index.
			AudioSource asFly = sfxMatches[i];

			// Each item starts 0.25 s after the previous one, and its sound, scale and move
			// sequences share that delay.
			DOTween.Sequence().SetDelay(i * 0.25f).AppendCallback(
				delegate()
				{
					if (!AudioSFX.muted)
						asFly.Play();
				});
			
			DOTween.Sequence().SetDelay(i * 0.25f).Append(
				gItems[i].transform.DOScale(Vector3.one, 0.4f));
			
			// Items land in a three-column grid. x is -400, 0 or 400 by column (i % 3), and y
			// starts at 600 and drops 400 per row (i / 3). For example, item 4 ends at (0, 200).
			DOTween.Sequence().SetDelay(i * 0.25f).Append(
				gItems[i].transform.DOLocalMoveX(
					-400 + 400 * (i % 3),
					1.0f)).Join(
					gItems[i].transform.DOLocalMoveY(
					600 - 400 * (i / 3),
					1.0f).SetEase(Ease.OutBack));
		}

		yield return new WaitForSeconds(0.5f);

		// psConfettis needs at least three entries, enabled in order.
		psConfettis[0].gameObject.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		psConfettis[1].gameObject.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		psConfettis[2].gameObject.SetActive(true);

		yield return new WaitForSeconds(0.25f);

		yield return new WaitForSeconds(0.5f);
		
		DOTween.Sequence().Append(gButton.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
	}

	public override void OnCancel(TweenCallback callback)
	{
		GemMeterExecutePendingAnimationIfAny();

		base.OnCancel(callback);
	}
}
