// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): key/value prefs kept in memory and written to
// <Application.persistentDataPath>/PlayerPrefs.json on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static Dictionary<string, object> cache;
		static string cachePath;

		// Forgets the in-memory cache; the next access reads the file under the current persistentDataPath.
		internal static void ResetCache() { cache = null; cachePath = null; }

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, out object v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);

		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, out object v) && v is string s ? s : defaultValue;
		public static void SetString(string key, string value) => Set(key, value ?? "");

		public static bool HasKey(string key) => Get(key, out _);

		public static void DeleteKey(string key) { if (Load().Remove(key ?? "")) Write(); }
		public static void DeleteAll() { Load().Clear(); Write(); }

		static bool Get(string key, out object value) => Load().TryGetValue(key ?? "", out value);
		/// <summary>
		/// Each change rewrites the whole file at once, unlike Unity, which keeps changes in memory
		/// until PlayerPrefs.Save or application quit.
		/// </summary>
		static void Set(string key, object value) { Load()[key ?? ""] = value; Write(); }

		/// <summary>
		/// Unity keeps PlayerPrefs in the platform's own store (the registry on Windows, a plist on
		/// macOS), not in a file under persistentDataPath.
		/// </summary>
		static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

		static Dictionary<string, object> Load()
		{
			string path = FilePath;
			if (cache != null && cachePath == path) return cache;
			cache = new Dictionary<string, object>();
			cachePath = path;
			if (!File.Exists(path)) return cache;
			try
			{
				foreach (var kv in JsonNode.Parse(File.ReadAllText(path)).AsObject())
				{
					JsonObject e = kv.Value.AsObject();
					if (e.TryGetPropertyValue("i", out JsonNode i)) cache[kv.Key] = i.GetValue<int>();
					else if (e.TryGetPropertyValue("s", out JsonNode s)) cache[kv.Key] = s.GetValue<string>();
				}
			}
			catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException || ex is IOException)
			{
				Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + ex.Message);
			}
			return cache;
		}

		static void Write()
		{
			var root = new JsonObject();
			foreach (var kv in cache)
				root[kv.Key] = kv.Value switch
				{
					int i => new JsonObject { ["i"] = i },
					_ => new JsonObject { ["s"] = (string)kv.Value },
				};
			Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
			string tmp = cachePath + ".tmp";
			File.WriteAllText(tmp, root.ToJsonString());
			File.Move(tmp, cachePath, true);
		}
	}
}
