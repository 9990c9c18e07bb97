using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // "room": HDRoomRoot (the ContextView; its other serialized parts are blank placeholders), the
    // camera and tagged canvas it finds, the singletons the room code reaches by their static
    // instance (shrouds, bonus room, loading view), the music (before the button-click sound found by
    // name, so that the root's music source is the music's), and the room context's views, all below
    // the root so that they join its context. The background image comes first: a blank Image
    // reference that has none of its own finds it, not a shroud's.
    static void DefineRoom()
    {
        EngineHost.DefineScene(HDRoomRoot.SCENE,
            new SceneRoot("Context View", typeof(HDRoomRoot)) {
                children = new[] {
                    new SceneRoot("Background", typeof(Image)),
                    new SceneRoot("Canvas", typeof(Canvas)) {
                        tag = "MainCanvas",
                        children = new[] {
                            new SceneRoot("Shroud", typeof(HDShroudView)),
                            new SceneRoot("Room Shroud", typeof(HDRoomShroud)),
                            new SceneRoot("Bonus Room", typeof(HDBonusRoom)),
                            new SceneRoot("Gem Meter", typeof(GemMeterView)),
                            new SceneRoot("Life Meter", typeof(LifeMeterView)),
                            new SceneRoot("Menu", typeof(HDRoomMenuView)),
                        }
                    },
                    new SceneRoot("Audio", typeof(AudioManager)) {
                        children = new[] {
                            new SceneRoot("Room BGM", typeof(AudioSource), typeof(AudioBGM)),
                            new SceneRoot("Button Clicked SFX", typeof(AudioSource), typeof(AudioSFX)),
                            new SceneRoot("Popup In SFX", typeof(AudioSource)),
                            new SceneRoot("Popup Out SFX", typeof(AudioSource)),
                        }
                    },
                    new SceneRoot("AndroidBackButtonManager", typeof(AndroidBackButtonManagerMap)),
                }
            },
            new SceneRoot("Main Camera", typeof(Camera)) { tag = "MainCamera" },
            new SceneRoot("LoadingView", typeof(Canvas), typeof(LoadingView)) {
                children = new[] { new SceneRoot("Backdrop", typeof(Image)) }
            });
    }
}
