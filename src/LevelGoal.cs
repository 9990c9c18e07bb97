/// <summary>
/// Tracks one level goal. plan is the target amount, fact is the amount reached, and a token gives
/// the goal its identity. assert matches by element type, and for SIMPLE elements also by color.
/// GetRest returns what is left, or zero when plan is zero or below or already met. For example,
/// plan 10 with fact 7 gives 3, and fact 12 gives 0. ToGoalData snapshots these values.
/// </summary>
public sealed class LevelGoal
{
    private Token token;
    public Token Token { get { return token; } }
    private int plan;
    private int fact;

    public void ResetFact()
    {
        fact = 0;
    }

    public GoalDescriptor ElementDescriptor { get; private set; }

    public LevelGoal(GoalDescriptor descriptor, int amount = 0)
    {
        token = Token.create();
        ElementDescriptor = descriptor;
        plan = amount;
        fact = 0;
    }

    public bool assert(IElement element)
    {
        bool result = false;
        if (element != null)
        {
            result = assert(element.GoalDescriptor);
        }
        return result;
    }

    public bool assert(GoalDescriptor goalDescriptor)
    {
        return ElementDescriptor.elementType == goalDescriptor.elementType
            && (ElementDescriptor.elementType != ElementType.SIMPLE || (ElementDescriptor.elementColor == goalDescriptor.elementColor));
    }

    public GoalData ToGoalData()
    {
        return new GoalData
        {
            token = Token,
            descriptor = ElementDescriptor,
            plan = plan,
            fact = fact
        };
    }

    public int GetRest()
    {
        if (plan <= 0 || fact >= plan)
            return 0;
        return plan - fact;
    }

    public void AddFact(int value)
    {
        fact += value;
    }
}
