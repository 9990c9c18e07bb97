// Starts each test on a fresh engine: its own PlayerPrefs folder, no objects, the host's scene list.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestEngine
{
    public static string Start()
    {
        EngineHost.Reset();
        Facebook.Unity.FacebookStandIn.Reset();
        Firebase.FirebaseStandIn.Reset();
        strange.extensions.context.impl.Context.firstContext = null;
        HDGlobal.crossContext = null;
        FacebookManager.fbid = FacebookManager.fbname = string.Empty;
        HDFirebase.BackgroudSyncIsEnabled = false;
        EngineHost.ResourcesPath = null;
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        EngineHost.PersistentDataPath = dir;
        Scenes.Define();
        return dir;
    }
}
