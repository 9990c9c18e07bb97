/*
 * Room definition asset: Awake sorts the stuff list by purchaseOrder, and the room number is
 * parsed from the asset name and cached.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

[ExecuteInEditMode]
public sealed class RoomInventory : ScriptableObject 
{
	public string subject = "New Room";
	public int maxPurchases = 3;
    public bool isBonus = false;
	public Sprite clientAvatar;
	public Sprite houseIcon;
	public Sprite roomListImage;
	public string houseType;
	public Sprite Shroud;
	public string location;
	public string description;
	public Reward reward;
	public RoomStuff starStuff;
	public List<RoomStuff> stuffList;
	
	private int? roomNumber;
	private bool stuffListIsSorted;
	
	public void Awake()
	{
		SortStuffList();
	}
	
	public int GetRoomNumber()
	{
		if (!roomNumber.HasValue)
		{
			// Takes the first run of digits in the asset name, so "Room12b3" gives 12.
			Match match = Regex.Match(name, @"\d+");
			if (match.Success)
			{
				roomNumber = int.Parse(match.Value);
			}
		}
		
		// If the name has no digits, the cache stays empty and Value throws
		// InvalidOperationException.
		return roomNumber.Value;
	}
	
	public void SortStuffList()
	{
		if (stuffList != null && !stuffListIsSorted)
		{
			stuffList.Sort(delegate(RoomStuff a, RoomStuff b)
			{
				return a.purchaseOrder.CompareTo(b.purchaseOrder);
			});
			
			stuffListIsSorted = true;
		}
	}
}
