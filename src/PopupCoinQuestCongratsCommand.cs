/// <summary>
/// Bound in the room context; nothing opens the coin-quest congratulations through it.
/// </summary>
public sealed class PopupCoinQuestCongratsCommand
{
}
