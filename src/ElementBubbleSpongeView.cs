/*
 * Shows a sponge whose Spine stage follows the element's charge. The stage 1 and stage 2
 * transitions create bubble views on fixed holders and queue them, with at most three queued at
 * once. SpreadBubble dequeues one bubble, gives it new data and sends it to a target cell. On a
 * change, base.onChanged is deferred until SetStage calls its callback, so grid updates wait for
 * the animation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public sealed class ElementBubbleSpongeView : ElementViewAbstract
{
    [SerializeField] private SkeletonGraphic skeleton;
    [SerializeField] private Transform bubbleHolder1;
    [SerializeField] private Transform bubbleHolder2;
    [SerializeField] private Transform bubbleHolder3;

    /// <summary>
    /// Bubbles sitting on the sponge, oldest first; CreateBubble keeps the count at three or fewer.
    /// </summary>
    private Queue<ElementBubbleView> bubblesQueue = new Queue<ElementBubbleView>(3);

    public override void init(ElementData elementData)
    {
        base.init(elementData);
        // No callback here, so the IDLE stage does not wait for bubbles during init.
        StartCoroutine(SetStage(elementData.charge));
    }

    public override void onChanged(ElementData elementData)
    {
        // base.onChanged runs only when SetStage invokes this callback.
        StartCoroutine(SetStage(elementData.charge, () => { base.onChanged(elementData); }));
    }

    private IEnumerator SetStage(int value, TweenCallback onComplete = null)
    {
        // Charge values that are not defined in Stage fall back to IDLE.
        var stage = System.Enum.IsDefined(typeof(ElementBubbleSponge.Stage), value)
            ? (ElementBubbleSponge.Stage)value
            : ElementBubbleSponge.Stage.IDLE;
        
        switch (stage)
        {
            case ElementBubbleSponge.Stage.IDLE:
                // With a callback, IDLE waits until every queued bubble has been spread before
                // finishing.
                if (onComplete != null)
                {
                    // wait until bubble actions complete (if have)
                    yield return new WaitWhile(() => bubblesQueue.Any());
                }

                skeleton?.AnimationState
                    .SetAnimation(0, "idle", true);
                onComplete?.Invoke();
                break;

            case ElementBubbleSponge.Stage.STAGE_1:
                // With no skeleton, track1 is null and the branch below, including the callback,
                // is skipped.
                var track1 = skeleton?.AnimationState
                    .SetAnimation(0, "idle_to_stage1", false);
                // The looping stage idle is queued to follow the transition with no delay.
                skeleton?.AnimationState
                    .AddAnimation(0, "stage1_idle", true, 0);

                if (track1 != null)
                {
                    // The bubble appears at 40% of the transition clip.
                    yield return new WaitUntil(() => track1.TrackTime > track1.Animation.Duration * 0.4f);
                    CreateBubble(bubbleHolder1);
                    onComplete?.Invoke();
                }
                break;

            case ElementBubbleSponge.Stage.STAGE_2:
                var track2 = skeleton?.AnimationState
                    .SetAnimation(0, "stage1_to_stage2", false);
                skeleton?.AnimationState
                    .AddAnimation(0, "stage2_idle", true, 0);

                if (track2 != null)
                {
                    yield return new WaitUntil(() => track2.TrackTime > track2.Animation.Duration * 0.4f);
                
                    CreateBubble(bubbleHolder2);
                    // Stage 2 adds two bubbles, on the second and third holders.
                    CreateBubble(bubbleHolder3);
                    onComplete?.Invoke();
                }
                break;
        }
    }

    private void CreateBubble(Transform bubbleHolder)
    {
        // When three bubbles are already queued, further requests are ignored.
        if (bubblesQueue.Count < 3)
        {
            var bubbleView = gridView.GetElementInstance(ElementType.BUBBLE, bubbleHolder) as ElementBubbleView;
            if (bubbleView != null)
            {
                // The bubble is reset with empty data before it is parented and shown on the
                // sponge.
                bubbleView.init(new ElementData());
                bubbleView.transform.localScale = Vector3.one;
                bubbleView.transform.localPosition = Vector3.zero;
                bubbleView.SetStage(ElementBubbleView.Stage.IDLE_ON_SPONGE);
                bubblesQueue.Enqueue(bubbleView);
            }
        }
    }

    public void SpreadBubble(ElementData bubbleData, CellHolder targetHolder)
    {
        // With no bubble on the sponge, the call does nothing.
        if (bubblesQueue.Any())
        {
            var view = bubblesQueue.Dequeue();
            
            if (view != null) {
                // The dequeued view takes the spread bubble's data before it flies off.
                view.init(bubbleData);
                view.Move(targetHolder);
            }
        }
    }
}
