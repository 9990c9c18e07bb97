/*
 * Hunter goal view. It plays the hunter's Spine animations for idle, laugh, damage, two attacks
 * and defeat, with their sounds. It also throws cages from a fixed spot over the grid onto the
 * elements of given tokens. Defeat is terminal: once reached, every later Animate call only runs
 * its callback.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public sealed class HunterView : GoalAbstractView
{
    public enum State
    {
        IDLE,
        LAUGH,
        DAMAGE,
        ATTACK_01,
        ATTACK_02,
        DEFEAT
    }

	[SerializeField] private SkeletonGraphic skeletonGraphic;
	[SerializeField] private AudioSource sfxHit;
	[SerializeField] private AudioSource sfxLaugh;
	[SerializeField] private GameObject cagePrefab;
	[SerializeField] private GridView gridView;

    /// <summary>
    /// Only ever set to DEFEAT; the other states are played but not stored.
    /// </summary>
    private State state;
    private const float CAGE_SPREADING_DURATION = 0.5f;

    /// <summary>
    /// One-shot states play on track 0 and then fall through to queue a looping idle behind them.
    /// IDLE and the first DEFEAT return early and never invoke the callback.
    /// </summary>
    public void Animate(State state, TweenCallback callBack = null)
    {
        if(this.state == State.DEFEAT)
        {
            callBack?.Invoke();
            return;
        }
        
        if (state == State.IDLE)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);
			return;
        }
        else if (state == State.LAUGH)
        {
			if (!AudioSFX.muted)
				sfxLaugh.Play();

			var ani = skeletonGraphic.AnimationState.SetAnimation(0, "Laugh Intro", false);
            ani.Complete += delegate { callBack?.Invoke(); };
        }
        else if (state == State.DAMAGE)
        {
			if (!AudioSFX.muted)
				sfxHit.Play();

			var ani = skeletonGraphic.AnimationState.SetAnimation(0, "damage", false);
			ani.Complete += delegate { callBack?.Invoke(); };
        }
        else if (state == State.ATTACK_01)
        {
			var ani = skeletonGraphic.AnimationState.SetAnimation(0, "Attack", false);
			ani.Complete += delegate { callBack?.Invoke(); };
		}
        else if (state == State.ATTACK_02)
        {
			skeletonGraphic.AnimationState.SetAnimation(0, "Attack2", false);
			if (callBack != null)
            {
				// Attack2 calls back at 90% of its clip length, read from the skeleton data,
				// instead of on completion, e.g. after 0.9 s of a 1 s clip.
				StartCoroutine(DelayCallback(callBack, skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).FindAnimation("Attack2").duration * 0.9f));
			}
        }
		else if (state == State.DEFEAT)
		{
			var ani = skeletonGraphic.AnimationState.SetAnimation(0, "fall down", false);
			ani.Complete += delegate { skeletonGraphic.AnimationState.SetAnimation(0, "knocked out", true); };
			this.state = State.DEFEAT;
			return;
		}

		skeletonGraphic.AnimationState.AddAnimation(0, "idle", true, 0);
	}

    IEnumerator DelayCallback(TweenCallback callback, float delay)
    {
        yield return new WaitForSeconds(delay);
        callback.Invoke();
    }

	/// <summary>
	/// The callback runs once per cage that lands, not once for the whole batch. Tokens with no
	/// grid element get no cage and no callback, and with no gridView nothing runs at all.
	/// </summary>
	public void SpreadCages(List<Token> elementTokenList, TweenCallback callBack = null)
    {
		if (gridView != null)
        {
			for (int i = 0; i < elementTokenList.Count; i++)
			{
				var element = gridView.getElement(elementTokenList[i]);
				var cage = element != null && element.transform != null ? Instantiate(cagePrefab, gridView.transform) : null;
				if (cage != null && cage.transform != null)
				{
					// Every cage starts from the same local point and size, then flies to its
					// element's world position while shrinking to unit scale over
					// CAGE_SPREADING_DURATION.
					cage.transform.localPosition = new Vector3(-5f, 304f, 0f);
					cage.transform.localScale = new Vector3(3.62f, 4.02f, 1f);
					DOTween.Sequence()
                        .Append(cage.transform.DOMove(element.transform.position, CAGE_SPREADING_DURATION))
                        .Join(cage.transform.DOScale(Vector3.one, CAGE_SPREADING_DURATION).SetEase(Ease.InBack))
                        .AppendCallback(() =>
                        {
							callBack?.Invoke();
							// The cage is destroyed right after the callback, so the callback must
							// not hold on to it.
							Destroy(cage);
						});
				}
			}
		}
	}

    public override GoalViewType GetGoalViewType()
    {
        return GoalViewType.HUNTER;
    }
}
