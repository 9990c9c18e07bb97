// Stand-in for the Firebase SDK (namespaces Firebase, Firebase.Auth, Firebase.Database, Firebase.RemoteConfig), sign-in and game server: sign-in with a credential signs in the local user; the database is an in-memory JSON tree; remote config answers its defaults. Every task is already complete, except sign-in, which answers on the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase
{
	// Test-facing: forgets the signed-in user, the database tree and the remote config defaults.
	public static class FirebaseStandIn
	{
		public static void Reset()
		{
			Auth.FirebaseAuth.ResetLocal();
			Auth.FirebaseHandler.Reset();
			Database.FirebaseDatabase.ResetLocal();
			RemoteConfig.FirebaseRemoteConfig.ResetLocal();
		}
	}
}

namespace Firebase.Auth
{
	public class Credential { internal Credential() { } }

	public static class FacebookAuthProvider
	{
		public static Credential GetCredential(string accessToken) => new Credential();
	}

	public sealed class FirebaseUser
	{
		internal FirebaseUser(string userId) { UserId = userId; }
		public string UserId { get; }
	}

	public sealed class FirebaseAuth
	{
		static FirebaseAuth instance;
		public static FirebaseAuth DefaultInstance => instance ??= new FirebaseAuth();
		internal static void ResetLocal() { instance = null; }

		public event EventHandler StateChanged;
		public FirebaseUser CurrentUser { get; private set; }

		// As a real sign-in, it answers later, not at once: on the next frame (the caller finishes its own setup first).
		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			var done = new TaskCompletionSource<FirebaseUser>();
			FirebaseHandler.NextFrame(() =>
			{
				CurrentUser = new FirebaseUser(Facebook.Unity.FacebookStandIn.LocalUserId);
				StateChanged?.Invoke(this, EventArgs.Empty);
				done.SetResult(CurrentUser);
			});
			return done.Task;
		}
	}

	// The hidden object that runs answers on the main thread, one frame after they were asked for.
	sealed class FirebaseHandler : UnityEngine.MonoBehaviour
	{
		static FirebaseHandler handler;
		static readonly List<Action> due = new List<Action>();
		internal static void Reset() { due.Clear(); }
		internal static void NextFrame(Action action)
		{
			if (handler == null)
			{
				var go = new UnityEngine.GameObject("Firebase Services");
				DontDestroyOnLoad(go);
				handler = go.AddComponent<FirebaseHandler>();
			}
			due.Add(action);
		}
		void Update()
		{
			var now = due.ToArray();
			due.Clear();
			foreach (var action in now) action();
		}
	}
}

namespace Firebase.Database
{
	public sealed class FirebaseDatabase
	{
		static FirebaseDatabase instance;
		internal static JsonObject root = new JsonObject();
		public static FirebaseDatabase DefaultInstance => instance ??= new FirebaseDatabase();
		internal static void ResetLocal() { root = new JsonObject(); }
		public DatabaseReference RootReference => new DatabaseReference(new string[0]);
	}

	public sealed class DatabaseReference
	{
		readonly string[] path;
		internal DatabaseReference(string[] path) { this.path = path; }

		public DatabaseReference Child(string pathString)
		{
			var parts = new List<string>(path);
			parts.AddRange(pathString.Split('/', StringSplitOptions.RemoveEmptyEntries));
			return new DatabaseReference(parts.ToArray());
		}

		public Task SetRawJsonValueAsync(string jsonValue)
		{
			JsonNode value = jsonValue == null ? null : JsonNode.Parse(jsonValue);
			if (path.Length == 0) { FirebaseDatabase.root = value as JsonObject ?? new JsonObject(); return Task.CompletedTask; }
			JsonObject node = FirebaseDatabase.root;
			for (int i = 0; i < path.Length - 1; i++)
			{
				if (node[path[i]] is not JsonObject next) node[path[i]] = next = new JsonObject();
				node = next;
			}
			if (value == null) node.Remove(path[path.Length - 1]);
			else node[path[path.Length - 1]] = value;
			return Task.CompletedTask;
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			JsonNode node = FirebaseDatabase.root;
			foreach (var key in path) node = (node as JsonObject)?[key];
			return Task.FromResult(new DataSnapshot(node?.ToJsonString()));
		}
	}

	public sealed class DataSnapshot
	{
		readonly string json;
		internal DataSnapshot(string json) { this.json = json; }
		public bool Exists => json != null;
		public string GetRawJsonValue() => json;
	}
}

namespace Firebase.RemoteConfig
{
	public enum LastFetchStatus { Success, Pending }

	public sealed class ConfigInfo
	{
		public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
	}

	public struct ConfigValue
	{
		readonly string text;
		internal ConfigValue(string text) { this.text = text; }
		public string StringValue => text ?? "";
		public long LongValue => long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l
			: double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (long)d : 0;
		public bool BooleanValue => text != null && (text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase));
	}

	// There is no remote: a fetch succeeds with nothing new, and every value is its default.
	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
		public static ConfigInfo Info { get; private set; } = new ConfigInfo();

		internal static void ResetLocal() { defaults.Clear(); Info = new ConfigInfo(); }

		public static void SetDefaults(IDictionary<string, object> defaults)
		{
			FirebaseRemoteConfig.defaults.Clear();
			foreach (var pair in defaults)
				FirebaseRemoteConfig.defaults[pair.Key] = pair.Value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : pair.Value?.ToString();
		}

		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			Info.LastFetchStatus = LastFetchStatus.Success;
			return Task.CompletedTask;
		}

		public static bool ActivateFetched() => false;

		public static ConfigValue GetValue(string key) => new ConfigValue(defaults.TryGetValue(key, out var v) ? v : null);
	}
}
