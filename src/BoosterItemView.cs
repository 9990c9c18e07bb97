/*
 * Shows one booster purchase option, a booster count and its gem price, and on selection packs the
 * shop's booster type with those two values into a BoosterItemData that it passes to the injected
 * purchase command.
 */
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;

public class BoosterItemView : View
{
	public TextMeshProUGUI txtBoosterAmount;
	public TextMeshProUGUI txtGemAmount;
	
	public int amount;
	public int gemAmount;
	
	[Inject]
    public BoosterPurchaseCommand boosterPurchaseCommand { get; set; }
	
	protected override void Start()
	{
		base.Start();

		txtBoosterAmount.text = "x " + amount;
		txtGemAmount.text = gemAmount.ToString();
	}

	public void SetAmount(int amount)
	{
		this.amount = amount;
		txtBoosterAmount.text = amount.ToString();
	}

	public void SetGemAmount(int gemAmount)
	{
		this.gemAmount = gemAmount;
		txtGemAmount.text = gemAmount.ToString();
	}
	
	public void OnItemSelected()
	{
		// Perform purchase clicking logic.
		BoosterItemData data = new BoosterItemData(NewBoosterShopView.boosterType, amount, gemAmount);
		// The booster type comes from a static field on NewBoosterShopView, not from this item,
		// while amount and gemAmount are this item's own values.
		boosterPurchaseCommand.Execute(data);
	}
}
