using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Ends the level. The board is disabled, so later grid releases do not end it again (the moves
/// bought in the out-of-moves offer enable it again). A win shows the "You Win" banner, pays the
/// level reward and 5 coins per remaining move, saves score, stars and the next level, then opens
/// the level-completed pop-up; the other results open their own pop-ups.
/// </summary>
public sealed class GameOverCommand : MatchGameCommand
{
	[Inject] public PopupCommand popupCommand { get; set; }
	[Inject] public StatsManager statsManager { get; set; }
	[Inject] public DatabaseManager databaseManager { get; set; }

	public void Execute(GameResult result)
	{
		grid.RetainDisabled(true);
		LogLevelData(result);

		// GameResult and PopupType number their members differently: mapped by name.
		switch (result)
		{
			case GameResult.WIN:
				StartCoroutine(Win());
				break;
			case GameResult.OUT_OF_MOVES:
				OutOfMovesView view = popupCommand.Create<OutOfMovesView>(PopupType.OUT_OF_MOVES);
				if (view != null)
				{
					view.SetPrice(HDConst.EXTRA_MOVES_IN_GAME_COST);
					view.SetLevelObjective(HDGlobal.LevelConfig.Objective.ToLevelObjectiveData());
					view.SetBeans(GetBeans());
					view.SetOnCancel(view.OnClose);
					view.Show();
				}
				break;
			case GameResult.NO_MORE_AVAILABLE_SHUFFLES:
				popupCommand.Open(PopupType.NO_MORE_AVAILABLE_SHUFFLES);
				break;
		}
	}

	private IEnumerator Win()
	{
		int level = player.LevelNumber;
		int remainingMoves = player.Moves;
		int reward = HDGlobal.LevelConfig.Data.reward;
		int beans = GetBeans();

		// No running score is kept (ViewInterface.onScoreChanged is empty, PlayerScore unused): a won
		// level scores its first-star threshold and one star, and a better earlier result is kept.
		int score = Math.Max(player.GetScore(level), HDGlobal.LevelConfig.Data.starScores[0]);
		int stars = Math.Max(player.GetStars(level), 1);

		player.SuccessfullyBeatLastLevel = true;
		player.LastPlayedScore = score;
		player.LastPlayedStars = stars;
		player.SetScore(level, score);
		player.SetStars(level, stars);
		player.SetLastPlayedLevelNumber(Math.Min(level + 1, HDConst.MAX_LEVEL));
		player.Coins += reward + remainingMoves * HDConst.COIN_REWARD_FOR_REMAINING_MOVE;
		player.BeanAmount += beans;

		statsManager.logWinLevel(level);
		statsManager.logLevelScores(level, stars, score);
		databaseManager.SaveLevelScore(level, score, stars);
		databaseManager.SaveSelfData();

		yield return viewInterface.NotifyPlayerOnWinning();

		LevelCompletedView view = popupCommand.Create<LevelCompletedView>(PopupType.LEVEL_COMPLETED);
		if (view != null)
		{
			view.SetLevel(level);
			view.SetLevelReward(reward);
			view.SetRemainingMoves(remainingMoves);
			view.SetBeans(beans);
			view.SetOnCancel(view.RollbackLevel);
			view.Show();
		}
	}

	private void LogLevelData(GameResult result)
	{
		GoalData[] goals = HDGlobal.LevelConfig.Objective.ToLevelObjectiveData().goals;
		int[] left = new int[4];
		for (int i = 0; i < left.Length && i < goals.Length; i++)
		{
			left[i] = Math.Max(0, goals[i].plan - goals[i].fact);
		}
		statsManager.logLevelDataLeft(result == GameResult.WIN ? 1 : 0, player.LevelNumber, player.Moves, left[0], left[1], left[2], left[3]);
	}

	private static int GetBeans()
	{
		return HDBonusRoomBeanCounter.instance != null ? HDBonusRoomBeanCounter.instance.GetAmount() : 0;
	}
}
