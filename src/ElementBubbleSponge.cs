/*
 * Double-size sponge that loses one charge per accepted hit. At zero charge it sends up to three
 * bubbles flying to random cells and then refills to its maximum. resist works out the next charge
 * and tells the view at once, but the stored charge changes only in OnActiveChanged, once the
 * sponge turns passive again. chargeIsChanging blocks further hits until that happens, and
 * isResisting stops OnActiveChanged from applying the charge while resist is still running.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementBubbleSponge : ElementChargeableAbstract {

    public const byte MAX_BUBBLE_SPREADS = 3;
    public const byte MAX_CHARGE = 2;

    public enum Stage { STAGE_2, STAGE_1, IDLE }

    public static readonly ElementSize size = ElementSize.Double;

    [Inject]
    public ElementCreator elementCreator { get; set; }

    private bool chargeIsChanging = false;
    private int newCharge;
    private bool isResisting = false;

    public override ElementSize Size { get { return size; } }

    public override GoalDescriptor GoalDescriptor {
        get {
            return new GoalDescriptor(Type, 0, GetCharge());
        }
    }

    public ElementBubbleSponge() : base(ElementType.BUBBLE_SPONGE, MAX_CHARGE) { }

    /// <summary>
    /// Sends the view the pending newCharge rather than the stored charge, so the view is updated
    /// before initCharge runs.
    /// </summary>
    public override void CompleteChange() {
        ElementData data = toElementData();
        data.charge = newCharge;
        viewInterface.onElementChanged(data);
    }

    protected override bool resist(IElement activator) {
        bool result = false;
        if(!chargeIsChanging && !isResisting) {
            isResisting = true;
            chargeIsChanging = true;
            result = true;
            SetActionComplete();
            SetElementActive();
            int charge = GetCharge();
            // Example: a charge of 2 becomes 1 and then 0; a hit at 0 spreads bubbles and sets the
            // charge back to 2.
            if(charge > 0) {
                newCharge = charge - 1;
            } else {
                // The first pass aims at simple pieces with no container and a valid holder. The
                // callback's result turns false once three bubbles have been sent.
                int bubbleCounter = 0;
                grid.ForRandomElement(e => {
                    if(e.Type == ElementType.SIMPLE && e.GetContainer() == null) {
                        if(e.Holder.IsValid()) {
                            var bubble = elementCreator.CreateBubble();
                            grid.AddElement(bubble);
                            bubble.Fly(Token, e.Holder);
                            bubbleCounter++;
                        }
                    }
                    return bubbleCounter < MAX_BUBBLE_SPREADS;
                });
                // If fewer than three bubbles found targets, a second pass aims the rest at
                // non-simple elements with a valid holder.
                if(bubbleCounter < MAX_BUBBLE_SPREADS) {
                    grid.ForRandomElement(e => {
                        if(e.Type != ElementType.SIMPLE) {
                            if(e.Holder.IsValid()) {
                                var bubble = elementCreator.CreateBubble();
                                grid.AddElement(bubble);
                                bubble.Fly(Token, e.Holder);
                                bubbleCounter++;
                            }
                        }
                        return bubbleCounter < MAX_BUBBLE_SPREADS;
                    });
                }
                newCharge = MAX_CHARGE;
            }
            CompleteChange();
            isResisting = false;
        }
        return result;
    }

    protected override bool onHit(object sender) {
        bool result = false;
        // A booster always reaches resist; a match counts only when it succeeded, and its first
        // element becomes the activator.
        if(sender is IBoostable) {
            result = resist(sender as IElement);
        } else {
            ElementMatches em = sender as ElementMatches;
            if(em != null && em.Success) {
                IElement activator = em[0];
                result = resist(activator);
            }
        }
        return result;
    }

    protected override void OnActiveChanged() {
        base.OnActiveChanged();
        // Applies newCharge when the sponge turns passive after a finished resist.
        if(IsPassive() && chargeIsChanging && !isResisting) {
            initCharge(newCharge);
            chargeIsChanging = false;
        }
    }
}
