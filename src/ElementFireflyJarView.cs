/*
 * Firefly jar view that releases one firefly per opening and disappears after the last. flyAmount
 * counts fireflies left and picks the idle and opening animations; each opening ends by throwing a
 * firefly to the stored goal, then idling or starting destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public sealed class ElementFireflyJarView : ElementViewAbstract
{
    [SerializeField]
    private SkeletonGraphic skeletonGraphic;
    [SerializeField]
    private GameObject fireflyPrefab;
    private GoalAbstractView goalView;
    private GoalData goalData;
    private int flyAmount;

    public override void init(ElementData elementData) {
        base.init(elementData);
        flyAmount = 3;

        IdleJar();
    }

    public override void onChanged(ElementData elementData) {
        // Example: charge 1 gives 3 and charge 0 gives 2, so the opening shows the count before
        // this release, and OnJarOpen lowers it afterwards.
        flyAmount = elementData.charge + 2;

        StartJarOpening(() => { base.onChanged(elementData); });
    }

    private void IdleJar()
    {
        if (skeletonGraphic != null && flyAmount > 0)
        {
            // Any count other than 3 or 2 uses the single firefly animation; a count of 0 or less
            // shows no idle.
            var animName = flyAmount == 3 ? "idle-3 fireflies" : (flyAmount == 2 ? "idle-2 fireflies" : "idle-1 firefly");
            var entry = skeletonGraphic.AnimationState.SetAnimation(0, animName, true);
            if (entry != null)
                entry.AnimationStart = 0F;
        }
    }

    private void OnJarOpen()
    {
        ThrowFireflyIntoGoal();

        flyAmount -= 1;
        if (flyAmount > 0)
        {
            IdleJar();
        }
        else
        {
            // With no fireflies left, destruction starts right after the last throw.
            startDestroying();
        }
    }

    public override void startDestroying()
    {
        StartCoroutine(CoroutineDestroying());
    }

    IEnumerator CoroutineDestroying()
    {
        if (skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.ClearTrack(0);
            var track = skeletonGraphic.AnimationState.SetAnimation(0, "empty jar disappear", false);
            if (track != null)
            {
                track.Complete += delegate { gridView.DeleteElement(this); };
                // Waits a third of the disappear animation before telling the grid the action is
                // complete; deletion is requested only when that animation completes.
                yield return new WaitForSeconds(track.Animation.Duration / 3F);
            }
        }
        
        // Without a skeleton or track the grid is told at once and no deletion is requested here.
        gridView.SetElementActionComplete(Token);
    }

    private void ThrowFireflyIntoGoal()
    {
        if (goalView != null)
        {
            var firefly = Instantiate(fireflyPrefab, transform);
            if (firefly != null)
            {
                StartCoroutine(FlyToObjectAfterBeingCollected(firefly, goalView, goalData, BezierType.FIREFLY, 2F,
                    delegate {
                        Destroy(firefly);
                    }));
                // Each goal is thrown to once: later openings throw nothing until a new goal
                // arrives, which may come while this firefly is still flying.
                goalView = null;
            }
        }
    }

    private void StartJarOpening(TweenCallback callback = null)
    {
        StartCoroutine(CoroutineJarOpening(callback));
    }

    IEnumerator CoroutineJarOpening(TweenCallback callback)
    {
        if (skeletonGraphic != null)
        {
            // As the last sibling the jar draws above its neighbours while it opens.
            gameObject.transform.SetAsLastSibling();
            skeletonGraphic.AnimationState.ClearTrack(0);
            var animName = flyAmount == 3 ? "open jar-3 fireflies" : (flyAmount == 2 ? "open jar-2 fireflies" : "open jar-1 firefly");
            var track = skeletonGraphic.AnimationState.SetAnimation(0, animName, false);

            if (track != null)
            {
                // Plays from 0.4 seconds in at half speed; the speed goes back to 1 on completion
                // before the firefly is thrown.
                track.AnimationStart = 0.4F;
                track.TimeScale = 0.5F;
                track.Complete += delegate {
                    track.TimeScale = 1F;
                    OnJarOpen();
                };
                
                // The callback, which carries the base change handling from onChanged, runs
                // Duration / 2 seconds after the opening starts, while the half-speed animation is
                // still playing.
                yield return new WaitForSeconds(track.Animation.Duration / 2F);
            }
        }

        callback?.Invoke();
    }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        this.goalView = goalView;
        this.goalData = goalData;

        // Only the last firefly is released from here; with more left, the goal is just stored for
        // the next opening started by a change.
        if (flyAmount == 1)
        {
            StartJarOpening();
        }
    }
}
