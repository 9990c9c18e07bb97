/*
 * Serializable purchasable room item with name, localization id, order, prerequisite and price.
 */
using System;

[Serializable]
public class RoomStuff
{
	public string name = "New Space";
	public string localizationMsgId = string.Empty;
	public int purchaseOrder;
	public string requiredStuff = string.Empty;
	public int price;
}
