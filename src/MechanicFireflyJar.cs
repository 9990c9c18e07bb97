/*
 * Firefly jar mechanic spawning from the top border. Its goal-missing check compares the fireflies
 * held in jars with the remaining FIREFLY goal.
 */
using strange.extensions.pool.api;

public sealed class MechanicFireflyJar : MechanicSpawnableAbstract
{
    public MechanicFireflyJar() : base(ElementType.FIREFLY_JAR, SpawningBorder.TOP)
    {
    }

    protected override bool CheckOnGoalMissing()
    {
        int fireflyAmount = 0;
        int goalRest = HDGlobal.LevelConfig.Objective.getGoalRest(new GoalDescriptor(ElementType.FIREFLY));
        if (goalRest > 0)
        {
            foreach (ElementFireflyJar jar in Elements)
            {
                fireflyAmount += jar != null ? jar.GetFireflyCount() : 0;
            }
        }
        // True for a negative rest, or for a positive rest that jars cannot cover. For example,
        // rest 5 with jars holding 3 gives true, and rest 0 gives false.
        return goalRest < 0 || (goalRest > 0 && fireflyAmount < goalRest);
    }
}
