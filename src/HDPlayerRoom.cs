/// <summary>
/// Serializable record of a player's room: one star item plus items keyed by string, each with a
/// name, purchase flag and option index.
/// </summary>
[System.Serializable]
public sealed class HDPlayerRoom
{
	public HDPlayerRoom.Stuff starStuff;

	/// <summary>
	/// Starts empty rather than null, so lookups work before any item is added.
	/// </summary>
	public System.Collections.Generic.Dictionary<string, HDPlayerRoom.Stuff> stuffMap = new System.Collections.Generic.Dictionary<string, HDPlayerRoom.Stuff>();

	[System.Serializable]
	public sealed class Stuff
	{
		public string name;

		public bool isPurchased;

		public int optionIndex;
	}
}
