/*
 * Basket objective that reports the remaining amount of the matching goal, or the base -1 when
 * none matches. It counts as cleared once every goal has nothing left. With no goals, it is
 * cleared at once.
 */
using strange.extensions.pool.api;

public class LevelObjectiveBasket : LevelObjectiveAbstract
{
    public LevelObjectiveBasket() : base(ObjectiveType.BASKET)
    {
    }

    public override int getGoalRest(GoalDescriptor goalDescriptor)
    {
        int goalRest = base.getGoalRest(goalDescriptor);

        LevelGoal goal = FindGoal(goalDescriptor);
        if (goal != null)
        {
            goalRest = goal.GetRest();
        }

        return goalRest;
    }

    public override bool checkOnCleared()
    {
        bool isGoalFullfilled = true;
        foreach (var goal in Goals)
        {
            if (goal.GetRest() > 0)
            {
                isGoalFullfilled = false;
                break;
            }
        }

        return isGoalFullfilled;
    }
}
