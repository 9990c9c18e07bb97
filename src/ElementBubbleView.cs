/*
 * Animates a bubble that either rests on a sponge or sits on an element, and that can fly from a
 * sponge to a grid cell. stage records the current state; SetStage plays the matching Spine clip,
 * and the attach clip returns to the element idle when it completes. Move plays take-off,
 * reparents the view to the grid and jumps it to the target cell, then reports the grid action as
 * done.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public sealed class ElementBubbleView : ElementViewAbstract
{
    /// <summary>
    /// Stays null until init or SetStage runs; Start then defaults to IDLE_ON_ELEMENT.
    /// </summary>
    private Stage? stage;

    [SerializeField] private SkeletonGraphic skeleton;

    public enum Stage
    {
        IDLE_ON_SPONGE,
        IDLE_ON_ELEMENT,
        ATTACH_TO_ELEMENT
    }

    protected override void Start()
    {
        base.Start();

        // Replays the stored stage, so a SetStage call made after init but before Start still
        // wins.
        SetStage(stage ?? Stage.IDLE_ON_ELEMENT);
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        
        stage = Stage.IDLE_ON_ELEMENT;
    }

    public void SetStage(Stage value)
    {
        stage = value;

        if (stage == Stage.IDLE_ON_ELEMENT)
        {
            skeleton?.AnimationState.SetAnimation(0, "bubb_idle_on_element", true);
        }
        else if (stage == Stage.IDLE_ON_SPONGE)
        {
            skeleton?.AnimationState.SetAnimation(0, "bubb_idle_on_sponge", true);
        }
        else if (stage == Stage.ATTACH_TO_ELEMENT)
        {
            var track = skeleton?.AnimationState
                .SetAnimation(0, "bubb_attach_to", false);
            if (track != null)
            {
                track.Complete += (entry) =>
                {
                    // Attaching is one-shot and ends in the looping element idle.
                    SetStage(Stage.IDLE_ON_ELEMENT);
                };
            }
        }
    }

    public void Move(CellHolder targetHolder)
    {
        if (!targetHolder.IsValid())
        {
            // For an invalid target the view is handed back for removal immediately, with no
            // animation.
            gridView.CompleteElementRemove(this);
            
            return;
        }
        
        var track = skeleton?.AnimationState
            .SetAnimation(0, "bubb_take_off", false);
        
        if (track != null)
        {
            track.Complete += (entry) =>
            {
                skeleton?.AnimationState
                    .SetAnimation(0, "bubb_fly_to", true);
                
                // After take-off the bubble leaves the sponge and moves under the grid, drawn on
                // top.
                transform.SetParent(gridView.transform);
                transform.SetAsLastSibling();
                
                transform.DOScale(Vector3.one, 0.1f);
        
                var targetPos = gridView.convertToPosition(targetHolder);
                var yDiff = Mathf.Abs(transform.position.y - targetPos.y);
                // Random.Range(11, 14) yields 11 to 13, so the jump height is 1.1 to 1.3 times the
                // vertical gap; a gap of 2 gives 2.2 to 2.6.
                var minRotation = yDiff * Random.Range(11, 14) / 10;
                // Random.Range(7, 13) yields 7 to 12, so the flight takes 0.7 to 1.2 seconds.
                var jumpDuration = Random.Range(7, 13) / 10f;

                transform.DOJump(targetPos, minRotation, 1, jumpDuration)
                    .SetEase(Random.Range(0, 100) < 50 ? Ease.OutSine : Ease.OutQuad)
                    .OnComplete(() =>
                    {
                        // The grid learns the move is finished only when the jump lands.
                        this.gridView.SetElementActionComplete(this.Token);
                    });
            };
        }
    }
}
