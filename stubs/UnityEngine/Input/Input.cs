// Stand-in for the Unity engine (UnityEngine.Input, Screen, SystemInfo): input reports what the host or a test sets; a change shows from the next frame on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static int seenFrame = int.MinValue;
		private static Vector3 mouse;
		private static readonly bool[] held = new bool[3], pendingHeld = new bool[3], down = new bool[3], up = new bool[3];
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		private static readonly List<KeyCode> pendingTaps = new List<KeyCode>(), tapping = new List<KeyCode>();

		// --- set by the host or a test ---
		public static void SetMousePosition(Vector3 position) { mouse = position; }

		// Holds (true) or releases (false) a mouse button: GetMouseButtonDown/Up answer true in the next frame.
		public static void SetMouseButton(int button, bool pressed) { Sync(); pendingHeld[button] = pressed; }

		// A tap of a key: GetKeyDown answers true in the next frame, GetKeyUp in the frame after.
		public static void PressKey(KeyCode key) { Sync(); pendingTaps.Add(key); }

		// --- read by the game ---
		public static Vector3 mousePosition { get { return mouse; } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Portrait; } }
		public static bool GetMouseButton(int button) { Sync(); return held[button]; }
		public static bool GetMouseButtonDown(int button) { Sync(); return down[button]; }
		public static bool GetMouseButtonUp(int button) { Sync(); return up[button]; }
		public static bool GetKeyDown(KeyCode key) { Sync(); return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { Sync(); return keysUp.Contains(key); }

		public static void ResetInputAxes()
		{
			Sync();
			for (int i = 0; i < held.Length; i++) down[i] = up[i] = false;
			keysDown.Clear();
		}

		// A new frame (Time.frameCount moved on) turns what was set since the last one into this frame's state.
		private static void Sync()
		{
			int frame = Time.frameCount;
			if (frame == seenFrame) return;
			if (frame < seenFrame)   // the engine was reset (a new test): nothing is held or pending any more
			{
				Array.Clear(held); Array.Clear(pendingHeld);
				pendingTaps.Clear(); tapping.Clear();
			}
			seenFrame = frame;
			for (int i = 0; i < held.Length; i++)
			{
				down[i] = pendingHeld[i] && !held[i];
				up[i] = !pendingHeld[i] && held[i];
				held[i] = pendingHeld[i];
			}
			keysUp.Clear();
			keysUp.UnionWith(tapping);
			keysDown.Clear();
			keysDown.UnionWith(pendingTaps);
			tapping.Clear();
			tapping.AddRange(pendingTaps);
			pendingTaps.Clear();
		}
	}

	public static class Screen
	{
		public static int width { get; } = 1080;
		public static int height { get; } = 1920;
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}
}
