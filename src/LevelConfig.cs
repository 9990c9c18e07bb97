/*
 * Loads a level's JSON text asset through Resources, converts the raw record into LevelConfigData,
 * and fills a basket objective with the level's goals. The constructor builds two regex tables:
 * whole-word, case-insensitive patterns for spawnable element types, and unanchored,
 * case-insensitive patterns that map goal type names to GoalDescriptors. Load finds the asset,
 * read copies and converts the fields while matching goal slots and the first drop-down against
 * those tables, and InitObjective then rebuilds the objective from data.goals, so it must follow
 * read. Static helpers map a cell to a layout index counted from the bottom row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public sealed class LevelConfig
{
	private LevelConfigData data;

	/// <summary>
	/// Maps each spawnable ElementType to a whole-word pattern. Matches scans it and takes the
	/// first hit.
	/// </summary>
	private readonly IDictionary<ElementType, Regex> SpawnableElementTypeMap;
	// ELEMENT_01 ~ ELEMENT_06, "ELEMENT_COCOS" "ELEMENT_JELLY" "ELEMENT_CHARGING_FLOWER" "ELEMENT_NEST" "ELEMENT_CHEST_GEM"
	public readonly Dictionary<Regex, GoalDescriptor> GoalTypeToElemetTypeMap = new Dictionary<Regex, GoalDescriptor>();
	/// <summary>
	/// Raw layout text from the last successful Load. A failed Load leaves the previous value in
	/// place.
	/// </summary>
	public string levelLayout = string.Empty;

	public LevelConfigData Data { get { return data; } }
	/// <summary>
	/// Created once in the constructor, then cleared and refilled on every successful Load.
	/// </summary>
	public LevelObjectiveInterface Objective { get; private set; }

	public LevelConfig()
	{
		Objective = new LevelObjectiveBasket();

		Dictionary<ElementType, string> keywords = new Dictionary<ElementType, string>();
		keywords.Add(ElementType.BEE, "ELEMENT_BEE");
		keywords.Add(ElementType.SINKER_TURTLE, "ELEMENT_TURTLE");
		keywords.Add(ElementType.CHARGING_CRYSTAL, "ELEMENT_CHARGING_CRYSTAL");
		keywords.Add(ElementType.COLOR_CHANGING, "ELEMENT_CHANGING_COLOR");
		keywords.Add(ElementType.SURPRISE_BOX, "ELEMENT_SURPRISE_BOX");
		keywords.Add(ElementType.EGG, "ELEMENT_NEST_EGG");
		keywords.Add(ElementType.KAKAPO_FEATHER, "ELEMENT_KAKAPO_FEATHER");
		keywords.Add(ElementType.PAPER_LANTERN_LAMP, "ELEMENT_PAPER_LANTERN_LAMP");
		keywords.Add(ElementType.BUTTERFLY, "ELEMENT_BUTTERFLY");
		keywords.Add(ElementType.FIREFLY_JAR, "ELEMENT_FIREFLY_JAR");
		SpawnableElementTypeMap = CreateKeyRegexPairMap(keywords);
		
		MapGoalToElement("ELEMENT_01", ElementType.SIMPLE, ElementColor.RED);
		MapGoalToElement("ELEMENT_02", ElementType.SIMPLE, ElementColor.BLUE);
		MapGoalToElement("ELEMENT_03", ElementType.SIMPLE, ElementColor.ORANGE);
		MapGoalToElement("ELEMENT_04", ElementType.SIMPLE, ElementColor.PURPLE);
		MapGoalToElement("ELEMENT_05", ElementType.SIMPLE, ElementColor.GREEN);
		MapGoalToElement("ELEMENT_06", ElementType.SIMPLE, ElementColor.YELLOW);
		MapGoalToElement("ELEMENT_COCOS", ElementType.BLOCKER_COCOS);
		MapGoalToElement("ELEMENT_JELLY", ElementType.JELLY);
		MapGoalToElement("ELEMENT_TURTLE", ElementType.SINKER_TURTLE);
		MapGoalToElement("ELEMENT_CHARGING_FLOWER", ElementType.BLOCKER_CHARGING_FLOWER);
		MapGoalToElement("ELEMENT_HONEY", ElementType.BEE_HONEY);
		MapGoalToElement("ELEMENT_COLOR_FLOWER", ElementType.COLOR_FLOWER);
		MapGoalToElement("ELEMENT_PEARL", ElementType.CLAM_PEARL);
		MapGoalToElement("ELEMENT_DJEMBE_DRUM", ElementType.BLOCKER_DJEMBE_DRUM);
		MapGoalToElement("ELEMENT_CHANGING_COLOR", ElementType.COLOR_CHANGING);
		MapGoalToElement("ELEMENT_NEST", ElementType.EGG_NEST, ElementColor.NONE, 3);
		MapGoalToElement("ELEMENT_CHEST_GEM", ElementType.CHEST);
		MapGoalToElement("ELEMENT_KAKAPO", ElementType.KAKAPO);
		MapGoalToElement("ELEMENT_TORCH", ElementType.TORCH);
		
		MapGoalToElement("ELEMENT_CALENDAR", ElementType.CALENDAR);
		MapGoalToElement("ELEMENT_BUBBLE", ElementType.BUBBLE, ElementColor.NONE, 0);
		MapGoalToElement("ELEMENT_SPIDER", ElementType.SPIDER, ElementColor.NONE, 0);
		MapGoalToElement("ELEMENT_SPREADING_JELLY", ElementType.SPREADING_GRASS, ElementColor.NONE, 0);
		
		MapGoalToElement("ELEMENT_FRUIT_PLATE", ElementType.FRUIT_PLATE, ElementColor.NONE, 0);

		MapGoalToElement("ELEMENT_STONE_ROCK", ElementType.STONE_ROCK, ElementColor.NONE, 0);

		MapGoalToElement("ELEMENT_PAPER_LANTERN_LAMP", ElementType.PAPER_LANTERN_LAMP, ElementColor.NONE, 0); 
		MapGoalToElement("ELEMENT_BUTTERFLY", ElementType.BUTTERFLY, ElementColor.NONE, 0);
		MapGoalToElement("ELEMENT_FIREFLY", ElementType.FIREFLY, ElementColor.NONE, 0);
		
		MapGoalToElement("ELEMENT_STEEL_PLATE", ElementType.STEEL_PLATE, ElementColor.NONE, 0);
		MapGoalToElement("ELEMENT_BOOK", ElementType.BOOK, ElementColor.NONE, 0);
		MapGoalToElement("ELEMENT_SAFEBOX_RING", ElementType.SAFEBOX_RING, ElementColor.NONE, 0);
	}

	/// <summary>
	/// Surrounds each keyword with \b. Because underscore counts as a word character, "ELEMENT_BEE"
	/// matches "ELEMENT_BEE" or "x ELEMENT_BEE," but not "ELEMENT_BEE_HONEY". Keywords are inserted
	/// into the pattern unescaped.
	/// </summary>
	private IDictionary<K, Regex> CreateKeyRegexPairMap<K>(IDictionary<K, string> dictionary)
	{
		Dictionary<K, Regex> keyRegexMap = new Dictionary<K, Regex>();
		// \b marker in beginning and ending of regex means word bounary which is LIKE the WHITESPACE BETWEEN WORDS.
		foreach (KeyValuePair<K, string> pair in dictionary) 
		{
			Regex regex = new Regex(@"\b" + pair.Value + @"\b", RegexOptions.IgnoreCase);
			keyRegexMap.Add(pair.Key, regex);
		}

		return keyRegexMap;
	}

	/// <summary>
	/// Color defaults to NONE and is stored as an int, and charge defaults to 0. For example,
	/// "ELEMENT_NEST" stores a charge of 3.
	/// </summary>
	private void MapGoalToElement(string GoalType, ElementType elementType, ElementColor elementColor = ElementColor.NONE, int charge = 0)
	{
		var regex = new Regex(@"" + GoalType + @"", RegexOptions.IgnoreCase);
		GoalTypeToElemetTypeMap.Add(regex, new GoalDescriptor(elementType, (int)elementColor, charge));
	}

	private TextAsset Open(string assetPath)
	{
		return Resources.Load<TextAsset>(assetPath);
	}

	/// <summary>
	/// Returns true only when a level asset was found and parsed. data is reset first, so after a
	/// failure Data holds default values. For level 12 with postfix "b", it tries "Data/Levels/12b"
	/// and then falls back to "Data/Levels/12".
	/// </summary>
	public bool Load(int expectedLevelNumber, string levelNumberPostfix = "")
	{
		bool success = false;
		data = default(LevelConfigData);

		string strLevelNumber = expectedLevelNumber.ToString();
		TextAsset jsonFile = null;
		string assetPath = string.Empty;

		// try to load a level file with posifix.
		if (!string.IsNullOrEmpty(levelNumberPostfix))
		{
			string mergedLevelNumberWithPostfix = strLevelNumber + levelNumberPostfix;
			assetPath = Path.Combine("Data/Levels", mergedLevelNumberWithPostfix);
			jsonFile = Open(assetPath);
		}

		// If level json file with postfix doesn't exists, load level json file of the same level number
		if (jsonFile == null)
		{
			assetPath = Path.Combine("Data/Levels", strLevelNumber);
			jsonFile = Open(assetPath);
		}	
			
		if (jsonFile != null)
		{
			// JsonUtility fills LevelRawData's fields by matching names; keys absent from the JSON
			// leave those fields at their defaults.
			var levelDataRaw = JsonUtility.FromJson<LevelRawData>(jsonFile.text.ToString());
			read(levelDataRaw);
			levelLayout = levelDataRaw.layout;
			// Must come after read, because it walks data.goals.
			InitObjective();
			success = true;
		}

		return success;
	}

	public static int getLayoutCellIndex(CellRC cellRC, int rowCount, int columnCount)
	{
		return getLayoutCellIndex(cellRC.row, cellRC.column, rowCount, columnCount);
	}

	/// <summary>
	/// Flips rows so that row 0 is the last band of the layout. With rowCount 9 and columnCount 9,
	/// row 0 and column 2 give (8-0)*9+2 = 74.
	/// </summary>
	public static int getLayoutCellIndex(int row, int column, int rowCount, int columnCount)
	{
		return (((rowCount - 1) - row) * columnCount) + column;
	}

	/// <summary>
	/// Fills data in place field by field. objectiveType is always BASKET, whatever the raw data
	/// says.
	/// </summary>
	private void read(LevelRawData levelDataRaw)
	{
		data.levelNumber = levelDataRaw.level;
		data.zone = (levelDataRaw.island).ToString(); 
		data.difficulty = levelDataRaw.difficulty;
		data.moves = levelDataRaw.moves;
		data.reward = levelDataRaw.reward;

		// A null or empty colorsEnum leaves data.elementColors at its default.
		if(levelDataRaw.colorsEnum != null && levelDataRaw.colorsEnum != "")
		{
			data.elementColors = getColorsEnum(levelDataRaw.colorsEnum);
		}

		data.objectiveType = ObjectiveType.BASKET;
		fetchObjectiveSettings(levelDataRaw, ref data);

		data.goals = getGoalObjectives(levelDataRaw);

		data.spawnableMechanic = getSpawnableMechanicData(levelDataRaw);

		data.RowCount = levelDataRaw.gridRow;
		data.ColumnCount = levelDataRaw.gridColumn;
		data.starScores = getStarScores(levelDataRaw);

		data.surpriseBoxMechanic = getSurpriseBoxMechanicData(levelDataRaw);
	}

	/// <summary>
	/// Splits on commas and parses each piece, so "1,3,5" becomes [1,3,5]. int.Parse tolerates
	/// surrounding spaces but throws FormatException on a non-numeric piece, including an empty one
	/// from "1,,3".
	/// </summary>
	private int[] getColorsEnum(string strColorsEnum)
	{
		string[] strColors = strColorsEnum.Split(',');
		int[] colors = new int[strColors.Length];
		for(int i=0;i<strColors.Length;++i)
		{
			colors[i] = int.Parse(strColors[i]);
		}

		return colors;
	}

	private LevelConfigData.SurpriseBoxMechanic getSurpriseBoxMechanicData(LevelRawData levelDataRaw)
	{
		var surpriseBoxMechanic = default(LevelConfigData.SurpriseBoxMechanic);
		surpriseBoxMechanic.boosterProbability = castProbability(levelDataRaw.surpriseBoosterProbability);
		return surpriseBoxMechanic;
	}

	private void fetchObjectiveSettings(LevelRawData levelDataRaw, ref LevelConfigData data)
	{
	}

	/// <summary>
	/// Reads the four fixed goal slots in order. Slots that match no pattern are dropped, so the
	/// result can hold fewer than four goals.
	/// </summary>
	private GoalStruct[] getGoalObjectives(LevelRawData levelDataRaw)
	{
		var goals = new List<GoalStruct>();

		AddGoalToList(levelDataRaw.goalType1, levelDataRaw.goalAmount1, goals);
		AddGoalToList(levelDataRaw.goalType2, levelDataRaw.goalAmount2, goals);
		AddGoalToList(levelDataRaw.goalType3, levelDataRaw.goalAmount3, goals);
		AddGoalToList(levelDataRaw.goalType4, levelDataRaw.goalAmount4, goals);

		return goals.ToArray();
	}
	
	/// <summary>
	/// Adds at most one goal per call, using the first matching pattern, and does nothing when no
	/// pattern matches.
	/// </summary>
	private void AddGoalToList(string goalType, int amaunt, List<GoalStruct> goalsList)
	{
		if(goalsList == null) return;
		foreach (KeyValuePair<Regex,GoalDescriptor> keyValuePair in GoalTypeToElemetTypeMap)
		{
			Regex regex = keyValuePair.Key;
			if (regex != null && regex.Match(goalType).Success)
			{
				GoalDescriptor goalDescriptor = keyValuePair.Value;
				GoalStruct goalStruct = new GoalStruct(amaunt, goalDescriptor);
				goalsList.Add(goalStruct);
				return;
			}
		}
	}

	/// <summary>
	/// Returns default(T), the zero value, when no pattern matches, so the caller cannot tell "no
	/// match" from a real key equal to that value.
	/// </summary>
	private T Matches<T>(string input, IDictionary<T, Regex> map)
	{
		T result = default(T);
		
		foreach (KeyValuePair<T, Regex> pair in map)
		{
			Regex regex = pair.Value;
			if (regex != null && regex.Match(input).Success)
			{
				result = pair.Key;
				break;
			}
		}

		return result;
	} 

	private LevelConfigData.SpawnableMechanic getSpawnableMechanicData(LevelRawData levelDataRaw)
	{
		var spawnableMechanic = default(LevelConfigData.SpawnableMechanic);
		spawnableMechanic.elementType = ElementType.NONE;

		// Only the first drop-down entry is read. With none, elementType stays NONE and the other
		// fields keep their defaults.
		if (levelDataRaw.dropDowns.Length > 0)
		{
			var dropDown = levelDataRaw.dropDowns[0];
			spawnableMechanic.elementType = Matches(dropDown.type, SpawnableElementTypeMap);
			spawnableMechanic.concurrentLimit = dropDown.concurrents;
			spawnableMechanic.probability = castProbability(dropDown.probability);
			spawnableMechanic.exceptColumns = getExceptColumns(dropDown.exceptColumns);
		}
		return spawnableMechanic;
	}

	/// <summary>
	/// Takes every run of digits and converts it from a 1-based column to a 0-based one. For
	/// example, "2, 5;0" becomes [1,4]. A digit run too large for Int32 fails TryParse and is
	/// skipped.
	/// </summary>
	private int[] getExceptColumns(string exceptColumnsRaw)
	{
		var columns = new List<int>();
		var matches = Regex.Matches(exceptColumnsRaw, @"\d+");
		foreach (Match match in matches)
		{
			int column = 0;
			if (Int32.TryParse(match.Value, out column))
			{
				// prevents getting 0 by parse error
				if( column > 0 )
				{
					columns.Add(column - 1);		
				}
				
			}
		}
		return columns.ToArray();
	}

	/// <summary>
	/// Clamps a percentage to 0..100 and converts it to a fraction: 150 gives 1.0, -5 gives 0 and
	/// 35 gives 0.35.
	/// </summary>
	private float castProbability(int percentage)
	{
		return Math.Max(0, Math.Min(percentage, 100)) / 100f;
	}

	/// <summary>
	/// Three score thresholds, ordered first, second and third star.
	/// </summary>
	private int[] getStarScores(LevelRawData levelRawData)
	{
		return new int[]
		{
			levelRawData.firstStar,
			levelRawData.secondStar,
			levelRawData.thirdStar
		};
	}

	/// <summary>
	/// Clears first so goals from an earlier Load do not carry over, then adds each goal in list
	/// order.
	/// </summary>
	private void InitObjective()
	{
		Objective.clear();

		foreach (var goal in data.goals)
		{
			Objective.setGoal(goal.descriptor, goal.amount);
		}
	}
}

public struct GoalStruct
{
	public GoalDescriptor descriptor;
	public int amount;

	public GoalStruct(int elementAmount, GoalDescriptor goalDescriptor)
	{
		descriptor = goalDescriptor;
		amount = elementAmount;
	}
}
