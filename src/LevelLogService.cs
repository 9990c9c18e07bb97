/*
 * Writes a plain-text log of player turns, each a timestamped JSON line with the level, turn
 * attempt, moves left, the swap made and a comment. The public logging methods build a
 * PlayerTurnMessage, logPlayerTurn fills in the Player fields and serialises it, and log writes it
 * through OutputStream. When no stream is set, every call is dropped silently.
 */
using System.IO;
using System.Linq;
using UnityEngine;

public sealed class LevelLogService
{
	/// <summary>
	/// Placeholder put into text that goes through toJson, which replaces it with the platform line
	/// break after serialisation, so the break is not escaped inside the JSON.
	/// </summary>
	private const string NEW_LINE = "NEW_LINE";

	[Inject]
	public Player player { get; set; }

	[Inject]
	public Grid grid { get; set; }

	private GridLayoutAssembler gridLayoutAssembler;

	private StreamWriter OutputStream;

	[PostConstruct]
	public void postConstruct()
	{
		gridLayoutAssembler = new GridLayoutAssembler (grid);
	}

	[Deconstruct]
	void deconstruct()
	{
		if (OutputStream != null)
		{
			OutputStream.Close();
			OutputStream = null;
		}
	}

	public void logFormat(string format, params object[] args)
	{
		string output = string.Format(format, args);
		log(output);
	}

	public void logTimeStamp(string message)
	{
		logFormat ("[ {0:H:mm:ss}] {1}", System.DateTime.Now, message);
	}

	public void log(string message = null )
	{
		if (OutputStream != null)
		{
			OutputStream.WriteLine(message);
			// Flushing after every line sends each entry on at once instead of leaving it in the
			// writer's buffer.
			OutputStream.Flush();
		}
	}

	public void logElementSwap(IElement element1,IElement element2)
	{
		if (element1 != null && element2 != null)
		{
			// A blank line first separates this turn's entry from the previous one.
			log ();
			PlayerTurnMessage message = new PlayerTurnMessage ();
			message.swap = string.Format ("{0} <> {1}", formatSwapElement(element1), formatSwapElement(element2));
			message.comment = string.Format ("{0} <> {1}", element1.Type, element2.Type);
			logPlayerTurn (message);
		}
	}

	public void logBoosterActivationByTap(IBoostable booster)
	{
		if (booster != null)
		{
			log ();
			PlayerTurnMessage message = new PlayerTurnMessage ();
			message.swap = string.Format ("{0}", booster.BoosterType.ToString());
			message.comment = "booster activated by tap";
			logPlayerTurn (message);
		}
	}

	public void logHeadBoosterHit(IBoostable handBooster, IElement element)
	{
		if (handBooster != null && element != null)
		{
			log ();

			PlayerTurnMessage message = new PlayerTurnMessage();
			message.swap = string.Format ("{0} > {1}", handBooster.BoosterType.ToString(), formatSwapElement(element));
			message.comment = string.Format ("{0}", element.Type);
			logPlayerTurn(message);
		}
	}

	struct LayoutMessage
	{
		public string layout;
	}

	struct PlayerTurnMessage
	{
		public int turn;
		public int moves;
		public string swap;
		public string comment;
		public int level;
	}

	string toJson(object obj)
	{
		return JsonUtility.ToJson(obj).Replace(NEW_LINE,System.Environment.NewLine);
	}

	public string formatGridLayout()
	{
		var suffix = new string(' ',11);
		var serialized = gridLayoutAssembler.Assemble ().ToArray ();
		int cols = grid.ColumnCount;
		int rows = grid.RowCount;
		string[] arr = new string[rows];
		for ( var r = 0; r < rows; r++) {
			var row = serialized.Skip (r * cols).Take (cols).ToArray();
			arr [r] = " " + string.Join (",", row);
		}
		// Example: with 3 columns, 2 rows and cells a to f, the rows are " a,b,c" and " d,e,f",
		// joined by a comma, the placeholder and 11 spaces.
		return string.Join (",NEW_LINE" + suffix, arr);
	}

	public void logGridLayout()
	{
	}

	string formatSwapElement(IElement element)
	{
		// RC is zero-based and the log shows one-based positions, so row 0, column 4 prints as
		// (1,5).
		return string.Format ("({0:d},{1:d})", element.RC.row + 1,element.RC.column + 1);
	}

	void logPlayerTurn (PlayerTurnMessage message)
	{
		message.level = player.LevelNumber;
		message.turn = player.turnAttemptCount;
		message.moves = player.Moves;
		var rawData = toJson(message);
		logTimeStamp (rawData);
	}
}
