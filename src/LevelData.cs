/// <summary>
/// Level number with grid row and column counts stored as bytes (0 to 255); the constructor
/// defaults both counts to zero.
/// </summary>
public struct LevelData
{
	public int levelNumber;

	public byte gridRowCount;

	public byte gridColumnCount;

	public LevelData(int levelNumber, byte rowCount = 0, byte columnCount = 0)
	{
		this.levelNumber = levelNumber;
		this.gridRowCount = rowCount;
		this.gridColumnCount = columnCount;
	}
}
