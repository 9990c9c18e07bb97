/*
 * Book element view driven by a Spine skeleton whose skin is chosen from the element colour.
 * startFlyingToGoal reparents the book under the goal view and plays a hit animation. After 0.6 s
 * it scales up, jumps to the goal while tilting, then shrinks and fades out, and on completion
 * tells the goal and the grid it is done. StartRemoving is the path without a goal: the same hit
 * animation, with removal completing after 0.95 s. Both paths set the skeleton alpha back to 1 at
 * the end, so the view is not left faded.
 */
using DG.Tweening;
using Spine.Unity;
using strange.extensions.mediation.impl;
using UnityEngine;

public sealed class HDElementBookView : ElementViewAbstract
{
    [SerializeField] private SkeletonGraphic skeleton;

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        ElementColor elementColor = (ElementColor)elementData.color;
        var color = "";
        // Skin names differ from the enum names: BLUE uses "deep blue", PURPLE uses "pink", ORANGE
        // uses "blue", and any other colour falls back to "red".
        switch (elementColor)
        {
            case ElementColor.YELLOW:
                color = "yellow";
                break;

            case ElementColor.BLUE:
                color = "deep blue";
                break;

            case ElementColor.GREEN:
                color = "green";
                break;

            case ElementColor.PURPLE:
                color = "pink";
                break;

            case ElementColor.ORANGE:
                color = "blue";
                break;

            default:
                color = "red";
                break;
        }
        skeleton?.Skeleton.SetSkin(color);

        skeleton?.AnimationState.SetAnimation(0, "book_idel", true);
    }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        transform.SetParent(goalView.transform);
        transform.SetAsLastSibling();

        skeleton?.AnimationState.SetAnimation(0, "book_hit", false);
        // The front idle animation is queued 0.6 s after the hit, matching the 0.6 s wait before
        // the flight.
        skeleton?.AnimationState.AddAnimation(0, "book_front_idel", false, 0.6f);

        float DURATION = 0.5f;

        // Timing: a 0.6 s wait, 0.2 s to scale 1.4, a 0.5 s jump with one punch rotation about x,
        // scale 1.1 over its last 10% (0.45 s to 0.5 s), then 0.2 s to scale 1.5, which is 1.5 s
        // in total.
        DG.Tweening.Sequence seqBounce = DOTween.Sequence()
                .AppendInterval(0.6f)
                .Append(transform.DOScale(1.40f, 0.2f))
                .Append(
                    DOTween.Sequence()
                    .Append(transform.DOJump(goalView.transform.position, 1, 1, DURATION).SetEase(Ease.InSine))
                    .Join(transform.DOPunchRotation(Vector3.right * 55, DURATION, 1).SetEase(Ease.Linear))
                    .Join(DOTween.Sequence().AppendInterval(DURATION * 0.9f).Append(transform.DOScale(1.1f, DURATION * 0.1f))))
                .Append(transform.DOScale(1.5f, 0.2f));

        // Shrinks to scale 1 while fading the skeleton to 0 over 0.2 s, which brings the whole
        // flight to 1.7 s.
        DG.Tweening.Sequence seqBounceOut = DOTween.Sequence()
                .Append(transform.DOScale(1f, 0.2f))
                .Join(skeleton?.DOFade(0f, 0.2f));

        DOTween.Sequence()
        .Append(seqBounce)
        .Append(seqBounceOut)
        .OnComplete(() =>
        {
            // The goal reacts before the grid completes the element's removal.
            goalView.AnimateTaking(goalData);
            gridView.CompleteElementRemove(this);

            skeleton?.DOFade(1f, 0f);
        });
    }

    public void StartRemoving()
    {
        transform.SetParent(gridView.transform);
        transform.SetAsLastSibling();

        skeleton?.AnimationState.SetAnimation(0, "book_hit", false);
        skeleton?.AnimationState.AddAnimation(0, "book_front_idel", false, 0.6f);

        // Only a wait: the book does not move, and its hit animation plays in place.
        DOTween.Sequence()
        .AppendInterval(0.95f)
        .OnComplete(() =>
        {
            gridView.CompleteElementRemove(this);

            skeleton?.DOFade(1f, 0f);
        });
    }
}
