/*
 * Animates a butterfly element with a colored Spine skin and an idle loop that starts after a
 * random delay. Moving plays "fly up" from 0.9 s into the clip, then restarts the idle. Destroying
 * goes through startFlyingAway. That method reports the grid action as complete at once, lifts the
 * butterfly above the UI with its own sorting canvas and swoops it out and back in four chained
 * half-second tweens, then deletes the element.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using Spine;

[RequireComponent(typeof(SkeletonGraphic))]
public sealed class ElementButterflyView : ElementViewAbstract
{
    [SerializeField] private SkeletonGraphic skeletonGraphic;

    protected override void OnBeginMoving(Sequence sequence, bool isWaterTrack = false)
    {
        // Clearing the track first stops the idle from mixing into the fly-up clip.
        skeletonGraphic.AnimationState.ClearTrack(0);

        var track = skeletonGraphic.AnimationState.SetAnimation(0, "fly up", false);

        if (track != null)
        {
            // Starts the clip 0.9 s in, so only its tail plays before idle resumes.
            track.AnimationStart = 0.9f;
            track.Complete += entry =>
            {
                StartIdle();
            };
        }
        
        base.OnBeginMoving(sequence, isWaterTrack);

        // Drawn above its siblings for the duration of the move.
        gameObject.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Empty override: this view adds nothing when a move ends.
    /// </summary>
    protected override void OnEndMovingJump(Sequence sequence, bool isWaterTrack = false)
    { }

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        SetColor((ElementColor) elementData.color);

        StartIdle();
    }

    private void StartIdle()
    {
        StartCoroutine(Idle());
    }

    private IEnumerator Idle()
    {
        // A random 0 to 0.5 s delay keeps neighbouring butterflies from flapping in sync.
        yield return new WaitForSeconds(Random.Range(0f, 0.5f));
        if (skeletonGraphic != null)
        {
            var track = skeletonGraphic.AnimationState.SetAnimation(0, "idle", true);

            if (track != null)
            {
                track.AnimationStart = 0f;
            }
        }
    }

    /// <summary>
    /// Colors not listed leave the current skin unchanged.
    /// </summary>
    private void SetColor(ElementColor color)
    {
        if (color == ElementColor.BLUE)
        {
            skeletonGraphic.Skeleton.SetSkin("blue");
        }
        else if (color == ElementColor.GREEN)
        {
            skeletonGraphic.Skeleton.SetSkin("green");
        }
        else if (color == ElementColor.ORANGE)
        {
            skeletonGraphic.Skeleton.SetSkin("orange");
        }
        else if (color == ElementColor.PURPLE)
        {
            skeletonGraphic.Skeleton.SetSkin("purple");
        }
        else if (color == ElementColor.RED)
        {
            skeletonGraphic.Skeleton.SetSkin("red");
        }
        else if (color == ElementColor.YELLOW)
        {
            skeletonGraphic.Skeleton.SetSkin("yellow");
        }
    }

    public override void startFlyingAway()
    {
        // The grid is told the action is done before the fly-away starts, so play can continue
        // during it.
        gridView.SetElementActionComplete(this.Token);

        skeletonGraphic.AnimationState.ClearTrack(0);
        skeletonGraphic.AnimationState.SetAnimation(0, "fly away", true);
        
        // A nested canvas with overrideSorting and order 5 draws the butterfly above the normal UI
        // order.
        var canvas = skeletonGraphic.gameObject.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingOrder = 5;

        // It first heads left when at or right of local x = 0, otherwise right; the distance is
        // 15% of screen height.
        var flyingDistanceX = Screen.height * (transform.localPosition.x >= 0 ? -0.15f : 0.15f);
        var flyingDistanceY = Screen.height * 0.2f;

        // X moves by +half, +half, -half, -half, ending where it began, while y rises 0.25, 0.25,
        // 0.35 and 0.35 of flyingDistanceY. With a 1000 px screen that is ±75 px per step and 240
        // px of total rise; each step reads localPosition when it starts.
        DG.Tweening.DOTween.Sequence()
            .Append(transform.DOLocalMoveX(transform.localPosition.x + flyingDistanceX * 0.5f, 0.5f).SetEase(Ease.InSine))
            .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.25f, 0.5f).SetEase(Ease.OutSine))
            .AppendCallback(() =>
            {
                DG.Tweening.DOTween.Sequence()
                    .Append(transform.DOLocalMoveX(transform.localPosition.x + flyingDistanceX * 0.5f, 0.5f).SetEase(Ease.OutSine))
                    .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.25f, 0.5f).SetEase(Ease.InSine))
                    .AppendCallback(() =>
                    {
                        DG.Tweening.DOTween.Sequence()
                            .Append(transform.DOLocalMoveX(transform.localPosition.x - flyingDistanceX * 0.5f, 0.5f).SetEase(Ease.InSine))
                            .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.35f, 0.5f).SetEase(Ease.OutSine))
                            .AppendCallback(() =>
                            {
                                DG.Tweening.DOTween.Sequence()
                                    .Append(transform.DOLocalMoveX(transform.localPosition.x - flyingDistanceX * 0.5f, 0.5f).SetEase(Ease.OutSine))
                                    .Join(transform.DOLocalMoveY(transform.localPosition.y + flyingDistanceY * 0.35f, 0.5f).SetEase(Ease.InSine))
                                    .AppendCallback(() =>
                                    {
                                        // The temporary canvas is removed before the element is
                                        // deleted from the grid.
                                        Destroy(canvas);
                                        gridView.DeleteElement(this);
                                    });
                            });
                    });
            });
    }

    public override void startDestroying()
    {
        // Destroying always means flying away rather than playing a plain removal.
        startFlyingAway();
    }
}
