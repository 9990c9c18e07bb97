/*
 * Defines the splash scene: a SplashRoot context with its view beneath it, then the back-button
 * manager and the music and click-sound sources as separate roots.
 */
using UnityEngine;

public static partial class Scenes
{
    static void DefineSplash()
    {
        EngineHost.DefineScene("splash",
            new SceneRoot("Context View", typeof(SplashRoot)) {
                children = new[] { new SceneRoot("SplashView", typeof(SplashView)) }
            },
            new SceneRoot("AndroidBackButtonManager", typeof(AndroidBackButtonManagerSplash)),
            new SceneRoot("BGM", typeof(AudioSource), typeof(AudioBGM)),
            new SceneRoot("Button Clicked SFX", typeof(AudioSource), typeof(AudioSFX)));
    }
}
