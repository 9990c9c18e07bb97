// Stand-in for the Facebook SDK (namespace Facebook.Unity), a sign-in service: Init completes at once; logged out until a login call; a login signs in one local user; Graph calls answer from that user (no friends, no app requests); nothing leaves the machine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, DELETE }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		bool Cancelled { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { Texture2D Texture { get; } }
	public interface IAppRequestResult : IResult { }

	class Result : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public bool Cancelled => false;
		public Texture2D Texture => null;
		public static Result Fail(string error) => new Result { Error = error };
		public static Result Ok(params (string key, object value)[] pairs) => new Result { ResultDictionary = pairs.ToDictionary(p => p.key, p => p.value) };
	}

	public class AccessToken
	{
		internal AccessToken(string tokenString, string userId) { TokenString = tokenString; UserId = userId; }
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; }
		public string UserId { get; }
	}

	// Test-facing: the local profile, the app requests "sent", and a reset between tests.
	public static class FacebookStandIn
	{
		public const string LocalUserId = "local-user";
		public const string LocalUserFirstName = "Player";
		public static readonly List<string> SentAppRequests = new List<string>();
		public static void Reset()
		{
			FB.IsInitialized = false;
			AccessToken.CurrentAccessToken = null;
			SentAppRequests.Clear();
		}
	}

	public static class FB
	{
		public static bool IsInitialized { get; internal set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			AccessToken.CurrentAccessToken = new AccessToken("local-token", FacebookStandIn.LocalUserId);
			callback?.Invoke(Result.Ok());
		}

		// "me" answers the local user; its friends and app requests are empty lists; a picture has no texture; DELETE succeeds.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Result r;
			string path = (query ?? "").Split('?')[0].Trim('/');
			if (!IsLoggedIn) r = Result.Fail("not logged in");
			else if (method == HttpMethod.DELETE) r = Result.Ok(("success", true));
			else if (path == "me") r = Result.Ok(("id", FacebookStandIn.LocalUserId), ("first_name", FacebookStandIn.LocalUserFirstName), ("name", FacebookStandIn.LocalUserFirstName));
			else if (path.EndsWith("/friends") || path.EndsWith("/apprequests")) r = Result.Ok(("data", new List<object>()));
			else if (path.EndsWith("/picture")) r = Result.Ok();
			else r = Result.Fail("unknown graph path: " + path);
			callback?.Invoke(r);
		}

		// Reports the request sent (it goes nowhere) and records its message in FacebookStandIn.SentAppRequests.
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
				int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (!IsLoggedIn) { callback?.Invoke(Result.Fail("not logged in")); return; }
			FacebookStandIn.SentAppRequests.Add(message);
			Debug.Log("FB.AppRequest sent: " + title + ": " + message);
			callback?.Invoke(Result.Ok());
		}
	}
}
