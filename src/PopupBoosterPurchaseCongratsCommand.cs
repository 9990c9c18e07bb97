/// <summary>
/// Shows the congratulations for a bought booster, then tells the booster buttons which type was
/// bought so that they switch it on.
/// </summary>
public sealed class PopupBoosterPurchaseCongratsCommand : ObservationSubject
{
	[Inject] public PopupCommand popupCommand { get; set; }

	private BoosterType boosterType;

	public BoosterType GetBoosterType()
	{
		return boosterType;
	}

	public void Open(BoosterType boosterType, int amount)
	{
		this.boosterType = boosterType;

		// The view knows the hammer and super colour icons by these names; others keep its icon.
		string icon = boosterType == BoosterType.HUMMER ? "Hummer"
			: boosterType == BoosterType.BOWL || boosterType == BoosterType.PRE_LEVEL_SUPER_COLORS ? "Super" : "";
		popupCommand.Create<PurchaseCongratsView>(PopupType.PURCHASE_CONGRATS)?
			.ShowBirdpediaRewardCongrats(icon, string.Format(HDLocalization.GetString("You bought {0} Boosters!"), amount));

		Notify();
	}
}
