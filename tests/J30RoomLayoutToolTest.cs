// J30: the room layout tool builds a room hierarchy from the sprites of Resources/texture/room-11.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class J30RoomLayoutToolTest
{
    [Fact]
    public void J30_RoomLayoutTool()
    {
        // The room-11 folder starts empty, so the first OnCreatePrefab call runs the path where no
        // sprites are found.
        string dir = TestEngine.Start();
        string textures = Path.Combine(dir, "Resources", "texture", "room-11");
        Directory.CreateDirectory(textures);
        // Resource lookups go to the temp Resources folder, so the tool sees only the files this
        // test writes.
        EngineHost.ResourcesPath = Path.Combine(dir, "Resources");
        string cwd = Environment.CurrentDirectory;
        Environment.CurrentDirectory = dir;   // the tool makes its export folder relative to the working folder
        // The finally block restores the working folder even when an assertion fails, so later
        // tests do not resolve paths against the temp folder.
        try
        {
            var canvas = new GameObject("Canvas").AddComponent<Canvas>();
            var tool = new GameObject("Tool").AddComponent<UtilRoomPrefabCreator>();
            EngineHost.Frame();

            // No sprites: it says so and builds nothing.
            using (var log = new LogCapture())
            {
                tool.OnCreatePrefab();
                Assert.Contains("no sprites found - texture/room-11", log.Text);
            }
            Assert.Equal(0, canvas.transform.childCount);

            // Empty PNG files are written and the assertions check only sprite names: one
            // background, two sofa variants, a v1 shadow, a v2 preview and one lamp stand, which
            // group into two items.
            foreach (string n in new[] { "r11_startup_bg", "r11_v1_sofa", "r11_v1_sofa_shadow", "r11_v2_sofa", "r11_v2_p_sofa", "r11_v1_lamp_stand" })
                File.WriteAllBytes(Path.Combine(textures, n + ".png"), new byte[0]);
            tool.OnCreatePrefab();

            Transform room = canvas.transform.Find("room-11");
            Assert.NotNull(room);
            Assert.Equal("r11_startup_bg", room.Find("_bg").GetComponent<Image>().sprite.name);

            Transform sofa = room.Find("sofa");
            Assert.NotNull(sofa.GetComponent<HDRoomStuffView>());
            Assert.NotNull(sofa.Find("Detailed Position"));
            // The variant number in a file name picks the slot: r11_v1_sofa fills Stuff-1 and
            // r11_v2_sofa fills Stuff-2.
            Assert.Equal("r11_v1_sofa", sofa.Find("Stuff-1/Image").GetComponent<Image>().sprite.name);
            Assert.Equal("r11_v1_sofa_shadow", sofa.Find("Stuff-1/Shadow").GetComponent<Image>().sprite.name);
            Assert.Equal("r11_v2_sofa", sofa.Find("Stuff-2/Image").GetComponent<Image>().sprite.name);
            Assert.False(sofa.Find("Stuff-2/Shadow").gameObject.activeSelf);   // no sprite: hidden
            // No v3 sofa file exists, so the third slot's Image is expected to stay inactive.
            Assert.False(sofa.Find("Stuff-3/Image").gameObject.activeSelf);
            // The slot's collider is expected to be a four-point outline.
            Assert.Equal(4, sofa.Find("Stuff-1").GetComponent<PolygonCollider2D>().points.Length);
            Assert.Equal("r11_v2_p_sofa", sofa.GetComponent<HDRoomStuffView>().preview.variant2.name);   // the preview joins its item
            Assert.NotNull(room.Find("lamp_stand/Stuff-1/Image"));

            Transform selectors = room.Find("(*) Selector Group");
            // The selector group must sit as the room's last child, with one selector per item:
            // sofa and lamp_stand make two.
            Assert.Equal(room.childCount - 1, selectors.GetSiblingIndex());
            Assert.Equal(2, selectors.childCount);
            Assert.NotNull(selectors.Find("Selector sofa").GetComponent<HDRoomStuffSelectorView>());
            Assert.True(selectors.Find("Selector sofa").GetComponent<Image>().raycastTarget);   // its empty Image takes the taps
            Assert.True(Directory.Exists(Path.Combine(dir, "Assets", "Resources", "prefab", "room")));
        }
        finally { Environment.CurrentDirectory = cwd; }
    }
}
