/*
 * Safe box ring flying to a goal: it is reparented under the goal view and scaled to 1.4 in 0.2 s.
 * It then jumps to the goal in 0.5 s, scaling to 1.1 over the last 0.05 s. On completion the goal
 * animates its taking and the grid completes the removal.
 */
using DG.Tweening;
using strange.extensions.mediation.impl;
using UnityEngine;

public sealed class HDElementSafeBoxRingView : ElementViewAbstract
{
    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        transform.SetParent(goalView.transform);
        transform.SetAsLastSibling();

        float DURATION = 0.5f;

        DOTween.Sequence()
                .Append(transform.DOScale(1.40f, 0.2f))
                .Append(
                    DOTween.Sequence()
                    .Append(transform.DOJump(goalView.transform.position, 1, 1, DURATION).SetEase(Ease.InSine))
                    .Join(DOTween.Sequence().AppendInterval(DURATION * 0.9f).Append(transform.DOScale(1.1f, DURATION * 0.1f))))
                .OnComplete(() =>
                {
                    goalView.AnimateTaking(goalData);
                    gridView.CompleteElementRemove(this);
                });
    }
}
