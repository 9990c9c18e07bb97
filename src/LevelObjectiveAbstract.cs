/*
 * Base level objective holding an ordered list of goals. setGoal adds goals and FindGoal matches
 * them. MeasureGoal advances the first matching goal by one and can push the result to the current
 * objective view. A priority-sorted copy of the goals for flyers is built on first request.
 * setGoal and clear drop that copy.
 */
using System.Collections.Generic;

public abstract class LevelObjectiveAbstract : LevelObjectiveInterface
{
    /// <summary>
    /// Amount added to a goal's fact on each measure.
    /// </summary>
    private const int DELTA_RESULT = 1;

    private readonly ObjectiveType objectiveType;
    public ObjectiveType ObjectiveType { get { return objectiveType; } }
    private List<LevelGoal> goalsList;
    public IEnumerable<LevelGoal> Goals
    {
        get { return goalsList; }
    }

    public abstract bool checkOnCleared();

    public LevelObjectiveAbstract(ObjectiveType objectiveType)
    {
        this.objectiveType = objectiveType;
        goalsList = new List<LevelGoal>(3);
    }

    /// <summary>
    /// Zeroes progress but keeps goals and plans, so the cached flyer list stays valid.
    /// </summary>
    public virtual void ResetGoalProgress()
    {
        foreach (LevelGoal g in goalsList)
        {
            g.ResetFact();
        }
    }

    public virtual void setGoal(GoalDescriptor descriptor, int amount = 0)
    {
        LevelGoal goal = new LevelGoal(descriptor, amount);
        goalsList.Add(goal);
        // Invalidates the flyer cache so the next GetFlyerGoals includes the new goal.
        flyerGoalsList = null;
    }

    /// <summary>
    /// The first match in insertion order wins. With two non-SIMPLE goals of the same type, only
    /// the earlier one is ever found.
    /// </summary>
    public LevelGoal FindGoal(GoalDescriptor descriptor)
    {
        LevelGoal foundGoal = null;
        foreach (LevelGoal goal in goalsList)
        {
            if (goal.assert(descriptor))
            {
                foundGoal = goal;
                break;
            }
        }
        return foundGoal;
    }

    /// <summary>
    /// Adds one to fact and returns a snapshot whose delta records that one.
    /// </summary>
    protected virtual GoalData UpdateGoal(LevelGoal goal)
    {
        int delta = DELTA_RESULT;
        goal.AddFact(delta);
        var data = goal.ToGoalData();
        data.delta = delta;
        return data;
    }

    /// <summary>
    /// Returns null when no goal matches. Passing invalidate false skips the view update.
    /// </summary>
    public GoalData? MeasureGoal(GoalDescriptor descriptor, bool invalidate = true)
    {
        GoalData? result = null;
        LevelGoal goal = FindGoal(descriptor);
        if (goal != null)
        {
            result = UpdateGoal(goal);
            if (invalidate && ObjectiveAbstractView.current != null)
            {
                ObjectiveAbstractView.current.OnGoalResultChanged(result.Value);
            }
        }
        return result;
    }

    public LevelObjectiveData ToLevelObjectiveData()
    {
        return new LevelObjectiveData
        {
            objectiveType = objectiveType,
            goals = getLevelGoalDataList().ToArray()
        };
    }

    private List<GoalData> getLevelGoalDataList()
    {
        List<GoalData> levelGoal = new List<GoalData>();
        foreach (var goal in goalsList)
        {
            levelGoal.Add(goal.ToGoalData());
        }
        return levelGoal;
    }

    public virtual void clear()
    {
        goalsList.Clear();
        flyerGoalsList = null;
    }

    /// <summary>
    /// The base returns -1 for any descriptor. The firefly jar check treats a negative rest as a
    /// case of its own.
    /// </summary>
    public virtual int getGoalRest(GoalDescriptor goalDescriptor)
    {
        return -1;
    }

    /// <summary>
    /// Lower values sort first: spreading grass 0, jelly 1, paper lantern 2, cocos 3, any unlisted
    /// type 999 and SIMPLE 1000, which comes last.
    /// </summary>
    private static int GetFlyerGoalPriority(ElementType elementType)
    {
        int? result = null;
        switch (elementType)
        {
            case ElementType.SPREADING_GRASS:
                result = 0;
                break;
            case ElementType.JELLY:
                result = 1;
                break;
            case ElementType.PAPER_LANTERN_LAMP:
                result = 2;
                break;
            case ElementType.BLOCKER_COCOS:
                result = 3;
                break;
            case ElementType.SIMPLE:
                result = 1000;
                break;
        }
        if (result == null)
        {
            result = 999;
        }
        return result.Value;
    }

    private List<LevelGoal> flyerGoalsList = null;
    public ICollection<LevelGoal> GetFlyerGoals()
    {
        if (flyerGoalsList == null)
        {
            flyerGoalsList = new List<LevelGoal>(goalsList);
            // List.Sort is not stable, so goals with equal priority may not keep their insertion
            // order.
            flyerGoalsList.Sort((a, b) => GetFlyerGoalPriority(a.ElementDescriptor.elementType).CompareTo(GetFlyerGoalPriority(b.ElementDescriptor.elementType)));
        }
        return flyerGoalsList;
    }
}
