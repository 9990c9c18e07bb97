/*
 * Base for views in the goal area. It holds a sprite provider and an optional objective view, and
 * forwards goal result changes to that objective. AnimateTaking runs when a collected element
 * lands and forwards only when goal data is given. Subclasses report their layout type.
 */
using UnityEngine;

public abstract class GoalAbstractView : strange.extensions.mediation.impl.View
{
    protected GoalSpriteProvider goalSpriteProvider;
    protected ObjectiveAbstractView objectiveView;
    
    public abstract GoalViewType GetGoalViewType();

    public void SetGoalSpriteProvider(GoalSpriteProvider goalSpriteProvider)
    {
        this.goalSpriteProvider = goalSpriteProvider;
    }

    public void SetObjective(ObjectiveAbstractView objectiveView)
    {
        this.objectiveView = objectiveView;
    }

    public virtual void init(GoalData goal, ObjectiveAbstractView objectiveView)
    {
        this.SetObjective(objectiveView);
    }

    public virtual void OnGoalResultChanged(GoalData goalData)
    {
        if (objectiveView != null)
        {
            objectiveView.OnGoalResultChanged(goalData);
        }
    }

    public virtual void AnimateTaking(GoalData? goalData = null)
    {
        if (goalData != null)
        {
            OnGoalResultChanged(goalData.Value);
        }
    }

}
