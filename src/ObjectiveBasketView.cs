/*
 * Objective panel for the basket objective type. It forwards goal result changes to the matching
 * goal widget. It also decides, by goal widget kind and element kind, whether a hit element flies
 * into the goal or the goal only plays its taking animation.
 */
using UnityEngine;

public class ObjectiveBasketView : ObjectiveAbstractView
{
    /// <summary>
    /// Fixes the objective type to BASKET, which InitCurrent matches against the level config.
    /// </summary>
    public ObjectiveBasketView() : base(ObjectiveType.BASKET)
    {

    }

    //при изменении состояния цели
    public override void OnGoalResultChanged(GoalData goalData)
    {
        GoalAbstractView goalView = GetGoalView(goalData);
        
        if(goalView != null)
            goalView.OnGoalResultChanged(goalData);
    }

    //отправить подбитый элемент в цель
    //возвращает true если элемент отправлен в цель, иначе false
    public override bool ThrowElementIntoGoal(ElementViewAbstract elementView, GoalData goalData)
    {
        //элемент и цель
        bool isElementDestroyed = false;

        if(elementView != null)
        {
            GoalAbstractView goalView = GetGoalView(goalData);

            if(goalView != null)
            {
                // Sign goals take a flying element only from drum, bubble, fruit plate or firefly
                // jar views. For any other element the sign just animates taking and the method
                // returns false.
                if(goalView is GoalViewSign)
                {
                    if(elementView is ElementDrumView || elementView is ElementBubbleView ||
                       elementView is ElementFruitPlateView || elementView is ElementFireflyJarView)
                    {
                        elementView.startFlyingToGoal(goalView, goalData);
                        isElementDestroyed = true;
                    }
                    else
                        goalView.AnimateTaking(goalData);
                }
                else
                {
                    // Every non-sign goal widget accepts any element.
                    elementView.startFlyingToGoal(goalView, goalData);
                    isElementDestroyed = true;
                }
            }
        }

        // Also false when the element or the goal widget for that token is missing.
        return isElementDestroyed;
    }
}
