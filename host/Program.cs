// The start: stands in for the Unity player. It names each scene's root behaviours (Scenes.cs),
// loads the first scene and runs frames until Application.Quit or the frame count given.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 1200;
        Scenes.Define();
        SceneManager.LoadScene(Scenes.First);
        EngineHost.RunFrames(frames);
        Debug.Log("host: stopped after frame " + Time.frameCount);
        return 0;
    }
}
