// Stand-in for the Unity engine (UnityEngine.Time, Application, Debug, GUI): frame time in fixed 1/60 s steps, the app as an Android player, logs to the console.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD;
		static int frames;

		internal static void Advance() { frames++; timeD += Engine.Step; }
		internal static void Reset() { timeD = 0; frames = 0; }

		public static float time { get { return (float)timeD; } }
		/// <summary>
		/// Every frame lasts exactly Engine.Step here, and unscaledDeltaTime equals deltaTime,
		/// whereas Unity measures real frame time and scales deltaTime by timeScale.
		/// </summary>
		public static float deltaTime { get { return (float)Engine.Step; } }
		public static float unscaledDeltaTime { get { return (float)Engine.Step; } }
		public static int frameCount { get { return frames; } }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		static string madePath;
		public static string persistentDataPath
		{
			get
			{
				string p = EngineHost.PersistentDataPath;
				if (p != madePath) { Directory.CreateDirectory(p); madePath = p; }
				return p;
			}
		}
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
		/// <summary>
		/// Only logs the URL, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Debug
	{
		static void Write(string prefix, object message) { Console.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }

		public static void Log(object message) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}

	// Immediate-mode GUI: nothing is drawn.
	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
