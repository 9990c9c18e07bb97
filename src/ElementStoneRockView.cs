/*
 * Shows a rock whose skin sprite is picked by the element's charge from a serialized array, on
 * setup and on every change, and which reverts to a default sprite when it flies to a goal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public sealed class ElementStoneRockView : ElementViewAbstract {
    [SerializeField] private Image skin;
    [SerializeField] private Sprite defaultSprite;
    [SerializeField] private Sprite[] spriteByCharge;
    [SerializeField] private ParticleSystem psDestroy01;
    [SerializeField] private ParticleSystem psDestroy02;
    [SerializeField] private ParticleSystem psDestroy03;
    [SerializeField] private ParticleSystem psDestroy04;

    [Inject]
    public ElementSpriteProvider elementSpriteProvider { get; set; }

    public override void init(ElementData elementData) {
        base.init(elementData);
        SetSkin(elementData);
    }

    /// <summary>
    /// The skin is set before the base update runs, unlike init, where the base setup comes first.
    /// </summary>
    public override void onChanged(ElementData elementData) {
        SetSkin(elementData);
        base.onChanged(elementData);
    }

    private void SetSkin(ElementData elementData) {
        // A negative charge, a missing array or a charge past the end leaves the current sprite
        // unchanged.
        if (elementData.charge >= 0 && spriteByCharge != null && elementData.charge < spriteByCharge.Length) {
            SetSkin(spriteByCharge[elementData.charge]);
        }
    }

    private void SetSkin(Sprite sprite) {
        if (gameObject != null && skin != null) {
            skin.sprite = sprite;
        }
    }

    /// <summary>
    /// The default sprite replaces any charge-based sprite before the goal flight starts.
    /// </summary>
    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData) {
        SetSkin(defaultSprite);
        base.startFlyingToGoal(goalView, goalData);
    }
}
