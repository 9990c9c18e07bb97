/*
 * Restarts the match by unloading the active match-game scene, loading it again once unloading
 * finishes, then making the new scene active and dismissing popups. Each scene event handler
 * removes itself on its first call, so it fires once per replay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public sealed class LevelReplayCommand : MatchGameCommand {
    [Inject] public PopupDismissCommand popupDismissCommand { get; set; }

    public override void Execute()
    {
        Scene activeScene = SceneManager.GetActiveScene();
        // When the active scene isn't match-game, nothing happens.
        if (activeScene.name == "match-game")
        {
            SceneManager.sceneUnloaded += onSceneUnloaded;
            SceneManager.UnloadSceneAsync(activeScene);
        }
    }

    void onSceneUnloaded(Scene scene)
    {
        SceneManager.sceneUnloaded -= onSceneUnloaded;
        SceneManager.sceneLoaded += onSceneLoaded;
        MatchGameRoot.LoadScene();
    }

    void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= onSceneLoaded;
        if (scene.name == "match-game")
        {
            // The coroutine runs on the HDRoomRoot of the object named VEDIOREWARD; if either is
            // absent, the new scene isn't made active here.
            GameObject go = GameObject.Find("VEDIOREWARD");
            // Unity's bool conversion is false for a missing or destroyed object.
            if ((bool)go)
            {
                HDRoomRoot rootView = go.GetComponent<HDRoomRoot>();
                if (rootView != null)
                    rootView.StartCoroutine(setActiveScene(scene));
            }
            popupDismissCommand.Execute(true);
        }
    }

	private IEnumerator setActiveScene(Scene scene)
	{
		// SetActiveScene is delayed to the end of the frame.
		yield return new WaitForEndOfFrame();
        SceneManager.SetActiveScene(scene);
	}
}
