/*
 * Declares three value structs that each pair an amount with a gem amount or a price: boosters,
 * lives, and gem packs that may also carry a list of boosters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using TMPro;
using strange.extensions.signal.api;
using strange.extensions.context.api;
using strange.extensions.context.impl;

public struct BoosterItemData{
	public BoosterType boosterType;
	public int boosterAmount;
	public int gemAmount;

	/// <summary>
	/// With the defaults, a booster item is one booster at a gem amount of 0.
	/// </summary>
	public BoosterItemData(BoosterType boosterType, int boosterAmount = 1, int gemAmount = 0){
		this.boosterType = boosterType;
		this.boosterAmount = boosterAmount;
		this.gemAmount = gemAmount;
	}
}

public struct LifeItemData{
	public int amount;
	public int gemAmount;

	public LifeItemData(int amount, int gemAmount){
		this.amount = amount;
		this.gemAmount = gemAmount;
	}
}

public struct GemItemData{
	public int amount;
	public float price;
	public List<BoosterItemData> boosters;

	/// <summary>
	/// boosters defaults to null, not an empty list, so readers must null-check it before
	/// iterating.
	/// </summary>
	public GemItemData(int amount, float price, List<BoosterItemData> boosters = null){
		this.amount = amount;
		this.price = price;
		this.boosters = boosters;
	}
}
