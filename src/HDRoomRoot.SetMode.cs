// The room's modes: GENERAL (nothing open, purchases enabled), PRICE_LIST (the price label of an
// item), STUFF_BROWSER (an item's variants; an item not bought yet is bought first).
public sealed partial class HDRoomRoot
{
	public void SetMode(Mode mode, HDRoomStuffView view = null) {
		switch (mode) {
			case Mode.GENERAL:
				currentMode = Mode.GENERAL;
				stuffPriceLabel.Close();
				stuffBrowser.Close();
				levelPlayHint.SetEnabled(false);
				SetPurchaseEnabled(true);
				break;

			case Mode.PRICE_LIST:
				if (view != null && view.GetPurchaseEnabled()) {
					currentMode = Mode.PRICE_LIST;
					stuffPriceLabel.Open(view, IsBonusRoom());
					stuffTutorial.PassStep(HDRoomStuffTutorial.Step.SHOW_PRICE);
					stuffSelectionSecond.PassStep(HDRoomAndMapTutorial.INITIAL_STEP);
					if (player.CurrentRoomNumber == 1 && !IsBonusRoom() && PurchasedStuffCount < 2) {
						statsManager.logConversion(PurchasedStuffCount == 0 ? StatsManager.StatsConversions.TUTORIAL_TAP_SOFA_MARKER : StatsManager.StatsConversions.TUTORIAL_TAP_SECOND_MARKER);
					}
				}
				break;

			case Mode.STUFF_BROWSER:
				if (view == null) {
					SetMode(Mode.GENERAL);
				} else if (view.GetPurchased()) {
					stuffPriceLabel.Close();
					OpenStuffBrowser(view);
				} else if (view.GetPurchaseEnabled()) {
					PurchaseStuff(view);
				}
				break;
		}
	}

	// Pays the item's price in coins (beans in a bonus room), marks it bought with its first
	// variant, then opens the browser once the coins have flown to it. Too few: the level-play hint.
	private void PurchaseStuff(HDRoomStuffView view) {
		bool inBeans = IsBonusRoom();
		int price = view.GetPrice();
		int amount = inBeans ? player.BeanAmount : player.Coins;
		if (amount < price) {
			SetMode(Mode.GENERAL);
			levelPlayHint.SetEnabled(true);
			return;
		}

		if (inBeans) {
			player.BeanAmount = amount - price;
		} else {
			player.Coins = amount - price;
			statsManager.logSpendCoins();
		}

		currentMode = Mode.STUFF_BROWSER;
		stuffPriceLabel.Close();
		SetPurchaseEnabled(false);

		view.SetVariantActive(0, true);
		view.SetPurchased(true);
		SetPlayerStuffVariant(currRoom.name, view);
		if (!view.IsStarStuff()) {
			PurchasedStuffCount++;
			SetPlayerStuffCount(currRoom.name, PurchasedStuffCount);
		}
		UpdateRoomProgress();
		UpdatePlayerAssets();

		if (player.CurrentRoomNumber == 1 && !inBeans && PurchasedStuffCount <= 2) {
			statsManager.logConversion(PurchasedStuffCount == 1 ? StatsManager.StatsConversions.TUTORIAL_TAP_PRICETAG : StatsManager.StatsConversions.TAP_PRICETAG_SECOND);
		}
		stuffTutorial.PassStep(HDRoomStuffTutorial.Step.BUY_STUFF);

		HDCoinsFlySimple fly = inBeans ? beansFlySimple : coinsFlySimple;
		fly.PlayAnimation(view.GetSelectorPosition(), () => OpenStuffBrowser(view));
	}
}
