/*
 * Standard goal tile: shows the goal's sprite at 108 by 108 with the remaining count, and pops in
 * a check mark once the goal is met. init fetches the sprite through the provider, so
 * SetGoalSpriteProvider must run first; it then hides the check mark and applies the starting
 * result. AnimateTaking bounces the whole tile and updates the count only after the bounce.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoalView : GoalAbstractView
{
    [SerializeField] private GameObject image;
    [SerializeField] protected TextMeshProUGUI text;
    [SerializeField] protected GameObject gCheckMark;
    
    private ElementType elementType;
    
    public override void init(GoalData goalData, ObjectiveAbstractView objectiveView)
    {
        base.init(goalData, objectiveView);

        Sprite sprite = goalSpriteProvider.fetch(goalData.descriptor);
        elementType = goalData.descriptor.elementType;
        setImageSprite(sprite, new Vector2(108f, 108f));

        // if checkmark is defined, then hide it
        if (gCheckMark != null)
        {
            gCheckMark.SetActive(false);
        }
        
        OnGoalResultChanged(goalData);
    }

    protected override void Awake()
    {
        // With no data the amount is 0, so the count text starts out empty.
        SetAmount();
    }

    protected virtual void SetAmount(GoalData? goalData = null)
    {
        // Remaining is plan minus fact and is shown only when positive: plan 10 and fact 7 show
        // "3", while fact 10 or more shows nothing.
        var amount = goalData != null ? goalData.Value.plan - goalData.Value.fact : 0;
        SetAmountText(amount > 0 ? amount.ToString() : string.Empty);
    }

    protected void SetAmountText(string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }

    protected GameObject GetImage()
    {
        return image;
    }

    private void setImageSprite(Sprite sprite, Vector2 mySize)
    {
        if (image != null)
        {
            Image img = image.GetComponent<Image>();
            if (img != null)
            {
                img.sprite = sprite;
                img.GetComponent<RectTransform>().sizeDelta = mySize;
            }
        }
    }

    public override void OnGoalResultChanged(GoalData goalData)
    {
        SetAmount(goalData);

        // The check mark appears once fact reaches or passes plan.
        if (gCheckMark != null && goalData.fact >= goalData.plan)
        {
            // if gCheckMark is not active, activate it
            if (!gCheckMark.activeSelf)
            {
                gCheckMark.SetActive(true);
            }

            // then animate it
            gCheckMark.transform.localScale = Vector3.zero;
            DOTween.Sequence().Append(gCheckMark.transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack));
        }
    }

    public override void AnimateTaking(GoalData? goalData = null)
    {
        // Scales up to 1.1 in 0.1 s and back in 0.1 s; the count changes in a callback after the
        // bounce.
        Sequence sequence = DOTween.Sequence()
            .Append(transform.DOScale(Vector3.one * 1.1f, 0.1f))
            .Append(transform.DOScale(Vector3.one, 0.1f))
            ;

        if (goalData != null)
        {
            sequence.AppendCallback(() => { OnGoalResultChanged(goalData.Value); });
        }
    }

    public ElementType GetElementType()
    {
        return elementType;
    }

    public override GoalViewType GetGoalViewType()
    {
        return GoalViewType.BASKET;
    }
}
