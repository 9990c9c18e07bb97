/// <summary>
/// Shows the congratulations for the lives bought.
/// </summary>
public sealed class PopupLifePurchaseCongratsCommand
{
	[Inject] public PopupCommand popupCommand { get; set; }

	public void Open(int lifeAmount)
	{
		popupCommand.Create<PurchaseCongratsView>(PopupType.PURCHASE_CONGRATS)?.ShowLifeCongrats(lifeAmount);
	}
}
