/// <summary>
/// Base for commands that resolve a player's turn. Execute retains each injected board mechanic,
/// and SetPlayerTurnDone spends one move, reports it to the view, and forces the grid to release
/// once the count reaches zero.
/// </summary>
public abstract class UserTurnCommand : MatchGameCommand
{
	[Inject] public MechanicChargingFlower mechanicChargingFlower { get; set; }
	[Inject] public MechanicColorChanging mechanicColorChanging { get; set; }
	[Inject] public MechanicIce mechanicIce { get; set; }
	[Inject] public MechanicCalendar mechanicCalendar { get; set; }
	[Inject] public MechanicSpider mechanicSpider { get; set; }
	[Inject] public MechanicButterfly mechanicButterfly { get; set; }
	[Inject] public MechanicPaperLanternLamp mechanicPaperLanternLamp { get; set; }
	[Inject] public LevelLogService levelLogService { get; set; }
	[Inject] public ElementActivityList elementActivityList { get; set; }
	[Inject] public GridCompleteCommand gridCompleteCommand { get; set;}

	public override void Execute()
    {
		mechanicChargingFlower.retain();
		mechanicColorChanging.retain();
		mechanicIce.retain();
		mechanicCalendar.retain();
		mechanicSpider.retain();
		mechanicPaperLanternLamp.retain();
		mechanicButterfly.retain();
	}

	public void SetPlayerTurnDone()
	{
		int movesLeft;
		// The decremented count is sent to the view and kept for the check below.
		viewInterface.onPlayerMovesChanged( movesLeft = --player.Moves, true );
		// This fires only when the decrement lands exactly on zero; for example, 1 move left
		// becomes 0 and forces the grid release.
		if( movesLeft == 0 )
        {
			gridCompleteCommand.ForceGridRelease( true );
        }
	}
}
