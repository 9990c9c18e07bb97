/*
 * Flower with one petal per element color; its charge is the petal count. A hit removes the petal
 * that matches the activator's color. SetCharge is disabled, so petals change only through
 * initCharge and resist. Removing the last petal passes the hit to the base resist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.pool.api;
using UnityEngine;
using strange.extensions.injector.api;

public class ElementColorFlower : ElementResistibleAbstract {

    [Inject(ElementType.COLOR_FLOWER)]
    public override IPool elementPool { get; set; }
    public List<ElementColor> ColorPetals { get; private set; }

    [Inject]
    public ElementCreator elementCreator { get; set; }

    public override int GetCharge() {
        return ColorPetals.Count;
    }

    public ElementColorFlower() : base(ElementType.COLOR_FLOWER, 0) {
        ColorPetals = new List<ElementColor>();
    }

    public override void onInstantiated() {
        base.onInstantiated();
        initCharge(elementCreator.ELEMENT_COLORS_MAX);
    }

    public override GoalDescriptor GoalDescriptor {
        get {
            return new GoalDescriptor(Type);
        }
    }

    protected override void SetCharge(int newCharge) { }

    public override void initCharge(int charge) {
        // The requested charge is clamped to the range 0 to ELEMENT_COLORS_MAX, and MaxCharge is
        // set to that count.
        int newCharge = Math.Max(0, Math.Min(charge, elementCreator.ELEMENT_COLORS_MAX));
        MaxCharge = newCharge;
        ColorPetals.Clear();
        // Walks the enum values from 0 upward, skipping NONE, until it has enough petals or
        // reaches an undefined value. For example, a limit of 3 takes the first three defined
        // non-NONE colors.
        for(int colorColumn = 0; ColorPetals.Count() < newCharge && Enum.IsDefined(typeof(ElementColor), colorColumn); colorColumn++) {
            ElementColor color = (ElementColor)colorColumn;
            if(color != ElementColor.NONE && !ColorPetals.Contains(color)) {
                ColorPetals.Add(color);
            }
        }
    }

    protected override bool resist(IElement activator) {
        bool result = false;
        // Colorless activators and colors already removed leave it unchanged, and the hit ends.
        if(activator is IElementColorable) {
            ElementColor color = ((IElementColorable)activator).Color;
            if(ColorPetals.Remove(color)) {
                if(ColorPetals.Count > 0) {
                    // While petals remain, the element is marked active and the view receives the
                    // removed color in data.option.
                    result = true;
                    SetElementActive();
                    ElementData data = toElementData();
                    data.option = new GoalDescriptor(data.type, (int)color);
                    viewInterface.onElementChanged(data);
                } else {
                    // Removing the last petal hands the hit off to the base resist.
                    result = base.resist(activator);
                }
            }
        }
        return result;
    }
}
