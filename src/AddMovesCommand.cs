/// <summary>
/// The out-of-moves offer: five more moves for gems. Without enough gems the gem shop opens and
/// the offer stays; otherwise the offer closes, the moves are added and the board is enabled again.
/// </summary>
public sealed class AddMovesCommand : MatchGameCommand
{
	[Inject] public PopupCommand popupCommand { get; set; }
	[Inject] public PopupDismissCommand popupDismissCommand { get; set; }
	[Inject] public StatsManager statsManager { get; set; }

	public override void Execute()
	{
		if (player.Gems < HDConst.EXTRA_MOVES_IN_GAME_COST)
		{
			popupCommand.Open(PopupType.GEM_SHOP);
			return;
		}

		player.Gems -= HDConst.EXTRA_MOVES_IN_GAME_COST;
		statsManager.logPurchaseMoves(player.LevelNumber, HDConst.EXTRA_MOVES, HDConst.EXTRA_MOVES_IN_GAME_COST, ++player.extraMovesCount);

		// The offer, the only pop-up open here, is hidden without its stored cancel callback (OnClose,
		// which takes a life).
		popupDismissCommand.Execute(true);

		player.Moves += HDConst.EXTRA_MOVES;
		viewInterface.onPlayerMovesChanged(player.Moves, false);
		grid.RetainDisabled(false);
	}
}
