// The start: stands in for the Unity player. It names each scene's root behaviours (Scenes*.cs),
// loads the first scene and runs frames until Application.Quit or the frame count given. Like a
// player at the splash screen, it presses Play once the button shows.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 1200;
        Scenes.Define();
        SceneManager.LoadScene(Scenes.First);
        bool played = false;
        for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
        {
            EngineHost.Frame();
            GameObject play = played ? null : GameObject.Find("playButton");
            if (play != null && play.activeInHierarchy)
            {
                Debug.Log("host: Play pressed");
                play.GetComponent<Button>().onClick.Invoke();
                played = true;
            }
        }
        Debug.Log("host: stopped after frame " + Time.frameCount + " in scene " + SceneManager.GetActiveScene().name);
        return 0;
    }
}
