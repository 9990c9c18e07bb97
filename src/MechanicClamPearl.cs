/// <summary>
/// Spreadable mechanic pairing clam elements with the clam pearl type they spread.
/// </summary>
public sealed class MechanicClamPearl : MechanicSpreadableAbstract
{
    public MechanicClamPearl() : base(ElementType.CLAM, ElementType.CLAM_PEARL)
    {
    }
}
