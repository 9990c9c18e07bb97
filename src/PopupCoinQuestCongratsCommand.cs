public sealed class PopupCoinQuestCongratsCommand
{
	[Inject] public PopupCommand popupCommand { get; set; }

	public void Execute()
	{
		popupCommand.Open(PopupType.COIN_QUEST_CONGRATS);
	}
}
