/*
 * Simple piece that keeps a preview of its next color. While retained it keeps its current color.
 * On release it applies the preview through the element creator, picks a new preview, marks itself
 * active and sends the change to the view. toElementData carries the preview as the option.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public sealed class ElementColorChanging : ElementSimpleAbstract {

    public bool Retain { get; private set; }

    [Inject(ElementType.COLOR_CHANGING)]
    public override IPool elementPool { get; set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }

    [Inject]
    public MechanicColorChanging mechanic { get; set; }

    private ElementColor nextColor;

    public ElementColorChanging() : base(ElementType.COLOR_CHANGING) { }

    public override void onInstantiated() {
        base.onInstantiated();
        nextColor = ElementColor.NONE;
        Retain = false;
    }

    public void retain() {
        if(!Retain) {
            Retain = true;
        }
    }

    public void release() {
        if(Retain) {
            Retain = false;
            resetColor();
        }
    }

    private void resetColor() {
        Color = elementCreator.EnsureColor(nextColor);
        // Makes up to six random draws to get a preview that is set and differs from the current
        // color; after six tries the preview can still be NONE or equal to the current color.
        for(int randCounter = 6; randCounter > 0 && (nextColor == ElementColor.NONE || nextColor == Color); randCounter--) {
            nextColor = elementCreator.RandomColor();
        }
        SetElementActive();
        CompleteChange();
    }

    public override void clear(bool visible = true) {
        if(mechanic.canClear(this)) {
            base.clear(visible);
        }
    }

    public override void OnRemoveComplete() {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }

    public override ElementData toElementData() {
        ElementData data = base.toElementData();
        data.option = new GoalDescriptor(data.type, (int)nextColor);
        return data;
    }
}
