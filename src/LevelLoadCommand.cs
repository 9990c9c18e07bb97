/*
 * Loads the match scene for a requested level. It records the level as last played and clears the
 * last-level success flag, then hooks Unity's sceneLoaded before asking MatchGameRoot to load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public sealed class LevelLoadCommand : LevelMapCommandAbstract
{
    [Inject] public Player player { get; set; }

    private int levelNumber;

    public void Execute(int theRequiredLevel)
    {
        ResetResult();
        levelNumber = theRequiredLevel;

        //set required level as LeastLastPlayedLevel
        player.SetLastPlayedLevelNumber(levelNumber);
        
        player.SuccessfullyBeatLastLevel = false;

        // The handler is added before loading so the event can't be missed. It removes itself on
        // the first scene load of any scene.
        SceneManager.sceneLoaded += onSceneLoaded;
        MatchGameRoot.LoadScene();
    }

    private void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= onSceneLoaded;

        // Only the match-game scene applies the stored level number; any other scene still unhooks
        // the handler.
        if (scene.name == "match-game")
        {
            player.LevelNumber = levelNumber;

            StartCoroutine(SetActiveScene(scene));
        }
    }

    private IEnumerator SetActiveScene(Scene scene)
    {
        // The scene is made active one frame-end after it has loaded.
        yield return new WaitForEndOfFrame();
        SceneManager.SetActiveScene(scene);
    }
}
