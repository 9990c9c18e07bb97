/*
 * Bubble that flies from a sponge to a target cell and, on landing, becomes the container of a
 * simple piece. Fly starts the flight and marks the bubble active. OnActiveChanged finishes the
 * flight once the bubble turns passive again.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using strange.extensions.signal.impl;
using UnityEngine;

public sealed class ElementBubble : ElementAbstract {

    /// <summary>
    /// The target is held only during a flight; it is reset to Undefined on instantiation and on
    /// landing.
    /// </summary>
    private CellHolder targetHolder;
    private bool isFlying;

    public ElementBubble() : base(ElementType.BUBBLE) { }

    public override void onInstantiated() {
        base.onInstantiated();
        isFlying = false;
        targetHolder = CellHolder.Undefined;
    }

    protected override bool onHit(object sender) {
        clear();
        return true;
    }

    public void Fly(Token spongeToken, CellHolder target) {
        // The flight starts only when the bubble is passive and not already flying, so a second
        // call during a flight does nothing.
        if(IsPassive() && !isFlying) {
            isFlying = true;
            SetElementActive();
            targetHolder = target;
            viewInterface.SpreadBubble(spongeToken, toElementData(), target);
        }
    }

    protected override void OnActiveChanged() {
        base.OnActiveChanged();
        if(IsPassive() && isFlying) {
            isFlying = false;
            var bubbleTarget = grid.getElement(targetHolder);
            targetHolder = CellHolder.Undefined;
            // The bubble attaches only to a passive ElementSimple that has no container. Any other
            // target, including an empty cell, deletes the bubble from both the grid and the view.
            if(bubbleTarget is ElementSimple && bubbleTarget.IsPassive() && bubbleTarget.GetContainer() == null) {
                bubbleTarget.SetElementActive();
                bubbleTarget.SetContainer(this);
                bubbleTarget.CompleteChange();
            } else {
                grid.DeleteElement(this);
                viewInterface.DeleteElement(Token);
            }
        }
    }
}
