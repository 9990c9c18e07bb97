// Stand-in for the Unity engine (UnityEngine.AssetBundle, AssetBundleManifest, Caching, Hash128, CachedAssetBundle): a bundle file that a request reads loads as a bundle whose assets are blank placeholders; the cache holds nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public struct Hash128
	{
		private readonly ulong u0, u1;
		private Hash128(ulong u0, ulong u1) { this.u0 = u0; this.u1 = u1; }

		public bool isValid { get { return u0 != 0 || u1 != 0; } }

		public static Hash128 Compute(string data)
		{
			byte[] h = MD5.HashData(Encoding.UTF8.GetBytes(data ?? ""));
			return new Hash128(BitConverter.ToUInt64(h, 0), BitConverter.ToUInt64(h, 8));
		}
	}

	public struct CachedAssetBundle
	{
		public CachedAssetBundle(string name, Hash128 hash) { }
	}

	// No bundle is kept between runs: nothing is ever cached, so every bundle is read again.
	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(CachedAssetBundle cachedBundle) { return false; }
		public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash) { return true; }
		public static bool ClearCache() { return true; }
	}

	public class AssetBundle : Object
	{
		private readonly string[] listing;   // the bundle names a manifest bundle's ".manifest" text lists (null: none known)
		private readonly Dictionary<string, string[]> dependencies;
		private readonly List<Object> loaded = new List<Object>();

		private readonly string source;      // the bundle file; a JSON object of prefab trees by asset name gives its GameObjects

		// A bundle read from a file: its ".manifest" text beside it, when there, says which bundles a manifest names.
		internal AssetBundle(string sourcePath)
		{
			source = sourcePath;
			string text = sourcePath != null && File.Exists(sourcePath + ".manifest") ? File.ReadAllText(sourcePath + ".manifest") : null;
			if (text != null && text.Contains("AssetBundleInfos:"))
				ParseManifest(text, out listing, out dependencies);
		}

		// Unity's text manifest: "Info_N:" entries with "Name: x" and "Dependencies:" lists of "Dependency_N: y".
		private static void ParseManifest(string text, out string[] names, out Dictionary<string, string[]> deps)
		{
			var order = new List<string>();
			deps = new Dictionary<string, string[]>();
			string current = null;
			var currentDeps = new List<string>();
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.StartsWith("Name:"))
				{
					if (current != null) deps[current] = currentDeps.ToArray();
					current = line.Substring(5).Trim();
					currentDeps = new List<string>();
					order.Add(current);
				}
				else if (line.StartsWith("Dependency_") && current != null)
					currentDeps.Add(line.Substring(line.IndexOf(':') + 1).Trim());
			}
			if (current != null) deps[current] = currentDeps.ToArray();
			names = order.ToArray();
		}

		// The game asks a bundle for its manifest or for prefabs; a prefab the file does not hold is a blank placeholder.
		public T LoadAsset<T>(string name) where T : Object
		{
			Object asset = typeof(T) == typeof(AssetBundleManifest) ? new AssetBundleManifest(listing, dependencies)
				: Resources.BundledPrefab(source, name) ?? GameObject.Create(name, true, true, null);
			asset.name = name;
			loaded.Add(asset);
			return asset as T;
		}

		// Unloading with true destroys the assets loaded from the bundle too.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (var o in loaded) Destroy(o);
			loaded.Clear();
			Destroy(this);
		}
	}

	public class AssetBundleManifest : Object
	{
		private readonly string[] names;
		private readonly Dictionary<string, string[]> dependencies;

		internal AssetBundleManifest(string[] names, Dictionary<string, string[]> dependencies)
		{
			this.names = names;
			this.dependencies = dependencies ?? new Dictionary<string, string[]>();
		}

		// Without a listing every name is taken as a bundle; the request for it then finds out whether it is there.
		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			return names == null || names.Contains(assetBundleName) ? Hash128.Compute(assetBundleName) : default(Hash128);
		}

		public string[] GetAllDependencies(string assetBundleName)
		{
			var result = new List<string>();
			var todo = new Stack<string>(new[] { assetBundleName });
			while (todo.Count > 0)
				if (dependencies.TryGetValue(todo.Pop(), out var ds))
					foreach (var d in ds)
						if (d != assetBundleName && !result.Contains(d)) { result.Add(d); todo.Push(d); }
			return result.ToArray();
		}
	}
}
