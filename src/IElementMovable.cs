/// <summary>
/// Marks elements that can be swapped and moved on the board. It has no members.
/// </summary>
public interface IElementMovable
{
}
