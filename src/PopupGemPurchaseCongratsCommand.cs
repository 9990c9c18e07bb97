/// <summary>
/// Shows the gem purchase congratulations; nothing shows when the pop-up can't be made.
/// </summary>
public sealed class PopupGemPurchaseCongratsCommand
{
	[Inject] public PopupCommand popupCommand { get; set; }

	public void Open(GemItemData data)
	{
		popupCommand.Create<PurchaseCongratsView>(PopupType.PURCHASE_CONGRATS)?.ShowGemCongrats(data);
	}
}
