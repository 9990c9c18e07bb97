/// <summary>
/// The board view's report that an element's animation is over; the model element goes passive.
/// </summary>
public sealed class ElementResponseCommand : MatchGameCommand
{
	public void SetElementActionComplete(Token elementToken)
	{
		grid.SetElementActionComplete(elementToken);
	}
}
