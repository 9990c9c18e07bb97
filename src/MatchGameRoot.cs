using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.context.impl;

/// <summary>
/// ContextView of the match scene. The scene is loaded on top of the room, which stays loaded
/// beneath it; Awake creates the match context, whose commands run their coroutines here.
/// </summary>
public sealed class MatchGameRoot : ContextView
{
	public const string SCENE = "match-game";

	public static void LoadScene()
	{
		// Played again from the running level's own level detail popup: the game's replay unloads
		// the running level first (it then calls here again).
		MatchGameRoot running = FindObjectOfType<MatchGameRoot>();
		if (running != null)
			((MatchGameContext)running.context).injectionBinder.GetInstance<LevelReplayCommand>().Execute();
		else
			SceneManager.LoadSceneAsync(SCENE, LoadSceneMode.Additive);
	}

	private void Awake()
	{
		context = new MatchGameContext(this);
	}
}
