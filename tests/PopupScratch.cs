using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class PopupScratch
{
    readonly ITestOutputHelper o;
    public PopupScratch(ITestOutputHelper o) { this.o = o; }
    void Dump(Transform t, string ind = "") { o.WriteLine(ind + t.name + " " + t.gameObject.activeSelf + " [" + string.Join(",", t.GetComponentsInChildren<Component>(true).Where(c => c.transform == t).Select(c => c.GetType().Name)) + "]"); foreach (Transform c in t) Dump(c, ind + "  "); }

    [Fact]
    public void Scratch()
    {
        TestEngine.Start();
        SceneManager.LoadScene(HDRoomRoot.SCENE);
        EngineHost.RunFrames(120);
        var root = HDRoomRoot.instance;
        o.WriteLine("active scene " + SceneManager.GetActiveScene().name);
        var ctx = (RoomContext)root.context;
        var popups = ctx.injectionBinder.GetInstance<Stack<PopupView>>();
        var mgr = GameObject.FindObjectOfType<AndroidBackButtonManagerMap>();
        o.WriteLine("mgr " + (mgr != null) + " same stack " + ReferenceEquals(mgr?.popups, popups));
        root.OnLevelPlayClick();
        EngineHost.RunFrames(10);
        o.WriteLine("popups " + popups.Count);
        Dump(popups.Peek().transform);
        root.OnSettingBtnClecked();
        EngineHost.RunFrames(10);
        Dump(popups.Peek().transform);
        new GameObject("probe").AddComponent<KeyProbe>();
        EngineHost.Frame();
        o.WriteLine("frame before press " + Time.frameCount);
        Input.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        o.WriteLine("probe: " + KeyProbe.log);
        o.WriteLine("keydown " + Input.GetKeyDown(KeyCode.Escape) + " mgr enabled " + mgr.isActiveAndEnabled + " dismiss " + (mgr.popupDismissCommand != null));
        o.WriteLine("count before manual " + popups.Count + " started " + typeof(MonoBehaviour).Assembly.GetType("UnityEngine.MonoBehaviour").GetField("started", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(mgr));
        typeof(AndroidBackButtonManagerMap).GetMethod("Update", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(mgr, null);
        o.WriteLine("count after manual " + popups.Count);
        EngineHost.RunFrames(3);
        o.WriteLine("after esc popups " + popups.Count + " quit " + EngineHost.QuitRequested);
    }
}
public class KeyProbe : MonoBehaviour
{
    public static string log = "";
    void Update() { if (Input.GetKeyDown(KeyCode.Escape)) log += "probe saw esc at " + Time.frameCount + "; "; }
}
