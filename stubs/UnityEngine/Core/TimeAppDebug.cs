// Stand-in for the Unity engine (UnityEngine.Time, Application, Debug, GUI): frame time in fixed 1/60 s steps, the app as an Android player, logs to the console.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledD;
		static int frames;
		static float scale = 1f;

		internal static void Advance() { frames++; timeD += Engine.Step * scale; unscaledD += Engine.Step; }
		internal static void Reset() { timeD = unscaledD = 0; frames = 0; scale = 1f; }

		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get { return (float)(Engine.Step * scale); } }
		public static float unscaledTime { get { return (float)unscaledD; } }
		public static float unscaledDeltaTime { get { return (float)Engine.Step; } }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
		public static float realtimeSinceStartup { get { return (float)unscaledD; } }
		public static int frameCount { get { return frames; } }
		public static float fixedDeltaTime { get { return (float)Engine.Step; } set { } }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(EngineHost.AssemblyDir, "StreamingAssets"); } }
		public static string identifier { get { return "com.example.match3"; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isConsolePlatform { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				while (!c.IsNeutralCulture && c.Parent != c && !string.IsNullOrEmpty(c.Parent.Name)) c = c.Parent;
				return Enum.TryParse(c.EnglishName.Split(' ')[0], out SystemLanguage l) ? l : SystemLanguage.English;
			}
		}
		public static void Quit() { Engine.RequestQuit(); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Debug
	{
		static void Write(string prefix, object message) { Console.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }

		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
	}

	// Immediate-mode GUI: nothing is drawn.
	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
