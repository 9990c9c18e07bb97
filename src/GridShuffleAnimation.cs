/*
 * Animates a grid shuffle in two phases. Begin sets each listed element to the air state and
 * slides them all together to world origin. Complete slides each element to its new holder's
 * position and updates that element's holder when it lands. Each phase runs its tweens in parallel
 * in one sequence and calls onComplete after the 0.5 s moves. With a null gridView neither phase
 * runs, and onComplete is never called.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/**
 * This class can be used to move elements on grid to their target positions
 */
public sealed class GridShuffleAnimation
{
    private const float TWEEN_DURATION = 0.5f;

    private GridView gridView;

    public GridShuffleAnimation(GridView gridView)
    {
        this.gridView = gridView;
    }

    public void Complete(IEnumerable<ElementData> elementGroup, TweenCallback onComplete)
    {
        if (gridView != null)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.OnComplete(onComplete);
            foreach (ElementData elementData in elementGroup)
            {
                ElementViewAbstract element = gridView.GetElementView(elementData.token);
                // Tokens with no view on the grid are skipped.
                if (element != null && element.transform != null)
                {
                    Vector3 pos = gridView.convertToPosition(elementData.Holder);
                    sequence.Join
                        (
                            element.transform.DOMove(pos, TWEEN_DURATION)
                                .OnComplete(
                                    () => { element.UpdateLocation(elementData.Holder); }
                                )
                        );
                }
            }

            sequence.Play();
        }
    }

    public void Begin(IEnumerable<Token> tokenGroup, TweenCallback onComplete)
    {
        if (gridView != null)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.OnComplete(onComplete);
            foreach (Token token in tokenGroup)
            {
                ElementViewAbstract element = gridView.GetElementView(token);
                if (element != null && element.transform != null)
                {
                    element.UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
                    sequence.Join(element.transform.DOMove(Vector3.zero, TWEEN_DURATION));
                }
            }

            sequence.Play();
        }
    }
}
