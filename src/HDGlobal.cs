/*
 * Static shared state: a captured room texture, a cross-context reference, and one LevelConfig
 * created in the static constructor and exposed read-only.
 */
using UnityEngine;
using Firebase.Database;
using strange.extensions.context.api;
using strange.extensions.command.api;

public static class HDGlobal {
    public static Texture2D RoomCapture;

    private static LevelConfig levelConfig;
    public static LevelConfig LevelConfig {
        get { return levelConfig; }
    }

    static HDGlobal() {
        levelConfig = new LevelConfig ();
    }

    public static ICrossContextCapable crossContext;
}
