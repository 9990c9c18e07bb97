// The host's scene list: each scene's name and the root objects with the behaviours it holds
// (the scenes themselves are not written). The first root of a scene is its ContextView.
using UnityEngine;

public static partial class Scenes
{
    public const string First = "loader";

    public static void Define()
    {
        EngineHost.DefineScene(First, new SceneRoot("SceneLoaderOBB", typeof(SceneLoaderOBB)));
        DefineSplash();
        DefineRoom();
        DefineMatchGame();
    }
}
