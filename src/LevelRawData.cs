using System;

public class LevelRawData
{
	/// <summary>
	/// 关卡号
	/// </summary>
	public Int32 level = 0;

	/// <summary>
	/// 岛屿号
	/// </summary>
	public Int32 island = 0;

	/// <summary>
	/// 关卡难度
	/// </summary>
	public Int32 difficulty = 0;

	/// <summary>
	/// 操作数
	/// </summary>
	public Int32 moves = 0;

	/// <summary>
	/// 颜色数
	/// </summary>
	public string colorsEnum;

	/// <summary>
	/// 目标类型
	/// </summary>
	public string objectiveType;

	/// <summary>
	/// 海盗后移出现频率
	/// </summary>
	public Int32 pirateTurnFreq;

	/// <summary>
	/// 海盗后移单次出现的数量
	/// </summary>
	public Int32 pirateTurnCages;

	/// <summary>
	/// 目标类型1
	/// </summary>
	public string goalType1;

	/// <summary>
	/// 数量1
	/// </summary>
	public Int32 goalAmount1;

	/// <summary>
	/// 目标类型2
	/// </summary>
	public string goalType2;

	/// <summary>
	/// 数量2
	/// </summary>
	public Int32 goalAmount2;

	/// <summary>
	/// 目标类型3
	/// </summary>
	public string goalType3;

	/// <summary>
	/// 数量3
	/// </summary>
	public Int32 goalAmount3;

	/// <summary>
	/// 目标类型4
	/// </summary>
	public string goalType4;

	/// <summary>
	/// 数量4
	/// </summary>
	public Int32 goalAmount4;

	/// <summary>
	/// 总关奖励
	/// </summary>
	public Int32 reward;

	/// <summary>
	/// 一星分数
	/// </summary>
	public Int32 firstStar;

	/// <summary>
	/// 二星分数
	/// </summary>
	public Int32 secondStar;

	/// <summary>
	/// 三星分数
	/// </summary>
	public Int32 thirdStar;

	/// <summary>
	/// Drop entries used when new elements fill the grid.
	/// </summary>
	public DropDown[] dropDowns;

	/// <summary>
	/// 角色列数
	/// </summary>
	public Int32 gridColumn = 0;

	/// <summary>
	/// 角色行数
	/// </summary>
	public Int32 gridRow = 0;

	/// <summary>
	/// Stored as an integer, with 0 as the default.
	/// </summary>
	public Int32 surpriseBoosterProbability = 0;

	/// <summary>
	/// Grid layout kept as a raw string; it is parsed elsewhere.
	/// </summary>
	public string layout;
}
