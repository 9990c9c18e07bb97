/*
 * Connects one gem shop entry to the purchaser and grants its contents once a purchase succeeds.
 * Start registers the entry with the purchaser under productID, and selecting the entry asks the
 * purchaser to buy that same ID. On success, the entry builds GemItemData from its amount and
 * price, adds bonus contents for the deal packs, runs the gem purchase command and logs the sale.
 * On failure, it hides the busy shroud and opens the purchase-failed popup.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using strange.extensions.mediation.impl;

public class GemItemView : View {
    public enum Pack {
        NONE,
	    SPECIAL_DEAL,
        SPETIAL_DEAL_ONE,
        HI_PACK
    }
    public enum ItemTag {
		IP_01,
		IP_02,
		IP_03,
		IP_04,
		IP_05,
		IP_06,
		IP_07,
		IP_S_01,
		IP_S_02,
		IP_S_03
    }

	public GameObject gBusyShroud;
	public Purchaser purchaser;
	public TextMeshProUGUI txtGemAmount;
	public TextMeshProUGUI txtPrice;
	public int amount;
	public float price;
	public Pack pack;
	public ItemTag itemTag;

	[Inject] public Player player { get; set; }
	[Inject] public PopupCommand popupCommand { get; set; }
	[Inject] public GemPurchaseCommand gemPurchaseCommand { get; set; }
	[Inject] public StatsManager statsManager { get; set; }
	
	protected override void Start() {
		// productID is a serialized field, so it already holds its value here. Registration has to
		// happen before OnItemSelected can request this product.
		purchaser.AddToDictionary(productID, this);
	}

	public string productID;

	public void OnItemSelected() { // this gets "invoked" when you press on one of the gem items in the GemShopView
	  	purchaser.BuyConsumable(productID); // it uses this view's productID string
  	}

    public void OnPurchasedSucceeded() {
		gBusyShroud.SetActive(false);
		GemItemData gemItemData = new GemItemData(amount, price);

		// SPECIAL_DEAL adds one HUMMER and one BRUSH on top of the gems. SPETIAL_DEAL_ONE adds two
		// HUMMERs and 120 units on the "infinite-life-expired" timer, sets the SP status, fills
		// lives to 5 and asks the room root to refresh its infinite-life and SP displays.
		if (pack == Pack.SPECIAL_DEAL) {
		    gemItemData.boosters = new List<BoosterItemData>();
		    gemItemData.boosters.Add(new BoosterItemData(BoosterType.HUMMER, 1));
            gemItemData.boosters.Add(new BoosterItemData(BoosterType.BRUSH, 1, 0));
        } else if (pack == Pack.SPETIAL_DEAL_ONE) {
            gemItemData.boosters = new List<BoosterItemData>();
            gemItemData.boosters.Add(new BoosterItemData(BoosterType.HUMMER, 2));
            TimerUtils.AddTimeToTimer(120, "infinite-life-expired");
            Player.SetSPStatus(1);
            player.Lives = 5;
            HDRoomRoot.instance.CheckInfiniteLifeEx();
            HDRoomRoot.instance.CheckAndShowSP();
        }
        
		gemPurchaseCommand.Execute(gemItemData);
		// The price goes to the log in hundredths. For example, a price of 2.5 gives 250. The cast
		// truncates any fraction left after multiplying.
		statsManager.logPurchaseCoins(player.LastPlayedLevelNumber, itemTag.ToString(), amount, (int)(price*100));
	}

	public void TurnOffSroud() {
		gBusyShroud.SetActive(false);
	}

	public void OnPurchaseFailed() {
		gBusyShroud.SetActive(false);
		popupCommand.Open(PopupType.PURCHASE_FAILED);
	}
}
