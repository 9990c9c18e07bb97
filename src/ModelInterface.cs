/*
 * Gives callers one object through which to run the injected level commands and reload the room
 * scene. elementNeedsToFlyToGoal is true only while that goal's remaining count in the global
 * level config is above zero.
 */
using strange.extensions.command.api;
public sealed class ModelInterface
{
	[Inject]
	public LevelReplayRequestCommand levelReplayRequestCommand { get; set; }
	[Inject]
	public LevelReplayCommand levelReplayCommand { get; set; }
	[Inject]
	public AddMovesCommand addMovesCommand { get; set; }
	[Inject]
	public GridCompleteCommand gridCompleteCommand { get; set; }

	public void addMoves()
	{
		addMovesCommand.Execute ();
	}

	public void replayLevel()
	{
		levelReplayCommand.Execute ();
	}

	public void requestLevelReplay()
	{
		levelReplayRequestCommand.Execute ();
	}

	public void rollbackLevel()
	{
        HDRoomRoot.LoadScene();
	}

	public bool elementNeedsToFlyToGoal(GoalDescriptor descriptor)
	{
		return HDGlobal.LevelConfig.Objective.getGoalRest (descriptor) > 0;
	}
}
