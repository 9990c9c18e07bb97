using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
public class RoomDbg
{
    readonly ITestOutputHelper o;
    public RoomDbg(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Dbg()
    {
        using (var log = new LogCapture())
        {
            TestEngine.Start();
            PlayerPrefs.SetInt("LastPlayedLevelNumber", 5);
            SceneManager.LoadScene("room");
            EngineHost.RunFrames(30);
            HDRoomRoot.instance.ShowRoomList();
            EngineHost.RunFrames(30);
            var top = HDRoomRoot.instance.popup.popups.Peek();
            o.WriteLine("top " + top + " active " + top.gameObject.activeInHierarchy);
            o.WriteLine("items all " + Resources.FindObjectsOfTypeAll<HDRoomListItemView>().Length + " active " + Object.FindObjectsOfType<HDRoomListItemView>().Length);
            foreach (var it in Resources.FindObjectsOfTypeAll<HDRoomListItemView>().Take(1)) for (var t = it.transform; t != null; t = t.parent) o.WriteLine(t.name + " " + t.gameObject.activeSelf);
            o.WriteLine(log.Text);
        }
    }
}
