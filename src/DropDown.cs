#region

using System;
using UnityEngine;

#endregion

#pragma warning disable 0649

/// <summary>
/// Serializable so Unity's serializer can fill it from level data.
/// </summary>
[Serializable]
public class DropDown
{
	/// <summary>
	/// Kind of element this drop entry produces.
	/// </summary>
	public string type;

	/// <summary>
	/// 同时出现次数
	/// </summary>
	public int concurrents;

	/// <summary>
	/// 概率
	/// </summary>
	public int probability;

	/// <summary>
	/// 该次掉落下排除的列
	/// </summary>
	public string exceptColumns;
}
