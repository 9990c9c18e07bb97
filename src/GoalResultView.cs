using DG.Tweening;
using UnityEngine;

/**
* Finalizing phase goals are worked through this view
* since it doesn't have anything related with goals
* this view is passive rather than active (with it's own logic)
*/
public sealed class GoalResultView : GoalView
{
    /// <summary>
    /// Shows "fact/plan" while the goal is unfinished and the check mark once fact reaches plan.
    /// With no data, nothing changes.
    /// </summary>
    protected override void SetAmount(GoalData? goalData = null)
    {
        if (goalData != null)
        {
            if (goalData.Value.fact >= goalData.Value.plan)
            {
                MarkAsDone(goalData);
            }
            else
            {
                SetAmountText(goalData.Value.fact.ToString() + "/" + goalData.Value.plan.ToString());
            }
        }
    }

    private void MarkAsDone(GoalData? goalData)
    {
        if (gCheckMark != null)
        {
            gCheckMark.SetActive(true);
            SetAmountText(string.Empty);
        }
        else
        {
            // Without a check mark, a finished goal shows "plan/plan", so extra progress is never
            // shown as more than the plan.
            SetAmountText(goalData.Value.plan.ToString() + "/" + goalData.Value.plan.ToString());
        }
    }
}
