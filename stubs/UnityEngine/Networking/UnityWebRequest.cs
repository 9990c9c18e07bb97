// Stand-in for the Unity engine (UnityEngine.Networking.UnityWebRequest, DownloadHandler*, UnityWebRequestAssetBundle, UnityEngine.WWWForm, WWW): real requests through HttpClient on a background task, to loopback hosts only (no other host resolves: such a request fails at once); file:// URLs read at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	// The old download class: only the expansion-file load uses it.
	public class WWW : CustomYieldInstruction
	{
		private readonly UnityWebRequest request;
		private WWW(string url) { request = UnityWebRequest.Get(url); request.SendWebRequest(); }

		/// <summary>
		/// The version argument is ignored and nothing is cached, so every call downloads afresh,
		/// unlike Unity, which serves a cached copy of that version when it has one.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public string error { get { return request.isDone ? request.error : null; } }
		public override bool keepWaiting { get { return !request.isDone; } }
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal string sourcePath;
		internal byte[] data;
		public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
		internal void Receive(byte[] bytes, string path) { data = bytes; sourcePath = path; }
	}

	public class DownloadHandlerAssetBundle : DownloadHandler
	{
		private readonly string url;
		private AssetBundle bundle;
		/// <summary>
		/// The cached-bundle record and the crc are ignored here, whereas Unity uses them to cache
		/// the bundle and to check its checksum.
		/// </summary>
		public DownloadHandlerAssetBundle(string url, CachedAssetBundle cachedBundle, uint crc) { this.url = url; }

		// Made when first asked for (on the main thread): the bundle of what was read.
		public AssetBundle assetBundle
		{
			get
			{
				if ((object)bundle == null && data != null)
					bundle = new AssetBundle(sourcePath) { name = Path.GetFileName(sourcePath ?? new Uri(url).AbsolutePath) };
				return bundle;
			}
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal void Complete() { Finish(); }
	}

	public static class UnityWebRequestAssetBundle
	{
		public static UnityWebRequest GetAssetBundle(string uri, CachedAssetBundle cachedAssetBundle, uint crc)
		{
			var request = UnityWebRequest.Get(uri);
			request.downloadHandler = new DownloadHandlerAssetBundle(uri, cachedAssetBundle, crc);
			return request;
		}
		public static UnityWebRequest GetAssetBundle(Uri uri, CachedAssetBundle cachedAssetBundle, uint crc) { return GetAssetBundle(uri.AbsoluteUri, cachedAssetBundle, crc); }
	}

	public class UnityWebRequest : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		private readonly string method;
		private byte[] body;
		private string contentType;
		private UnityWebRequestAsyncOperation operation;
		private volatile bool done;

		private UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandler() }; }
		public static UnityWebRequest Get(Uri uri) { return Get(uri.AbsoluteUri); }

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			var request = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandler() };
			using (var content = new FormUrlEncodedContent(formData.fields))
				request.body = content.ReadAsByteArrayAsync().Result;
			request.contentType = "application/x-www-form-urlencoded";
			return request;
		}

		public string url { get; }
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		private long responseCode;
		public string error { get; private set; }
		public bool isNetworkError { get { return isDone && error != null && responseCode == 0; } }
		public bool isHttpError { get { return isDone && responseCode >= 400; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1 when the request finishes, unlike Unity, which
		/// reports the fraction received along the way.
		/// </summary>
		public float downloadProgress { get { return isDone ? 1f : 0f; } }

		public bool isDone { get { return done; } }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation != null) return operation;
			operation = new UnityWebRequestAsyncOperation();
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
				Finish(0, null, "Malformed URL", null);
			else if (uri.IsFile)
				ReadFile(uri.LocalPath);
			else if (!uri.IsLoopback)
				Finish(0, null, "Cannot resolve destination host", null);
			else
				Task.Run(() => Fetch(uri));
			return operation;
		}

		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

		private void ReadFile(string path)
		{
			if (File.Exists(path)) Finish(200, File.ReadAllBytes(path), null, path);
			else Finish(0, null, "Cannot connect to destination host", null);
		}

		// On a background task; only plain data is set there, assets are made on the main thread when asked for.
		private async Task Fetch(Uri uri)
		{
			using (var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource())
			using (var message = new HttpRequestMessage(new HttpMethod(method), uri))
			{
				if (body != null)
				{
					message.Content = new ByteArrayContent(body);
					message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				try
				{
					using (var response = await client.SendAsync(message, cts.Token).ConfigureAwait(false))
					{
						byte[] bytes = await response.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
						long code = (long)response.StatusCode;
						Finish(code, bytes, code >= 400 ? "HTTP/1.1 " + code + " " + response.ReasonPhrase : null, null);
					}
				}
				catch (OperationCanceledException) { Finish(0, null, "Request timeout", null); }
				catch (Exception e) { Finish(0, null, "Cannot connect to destination host: " + e.Message, null); }
			}
		}

		private void Finish(long code, byte[] bytes, string failure, string path)
		{
			responseCode = code;
			error = failure;
			if (bytes != null && (failure == null || !(downloadHandler is DownloadHandlerAssetBundle))) downloadHandler?.Receive(bytes, path);
			done = true;
			operation.Complete();
		}

		/// <summary>
		/// Does nothing here, whereas Unity's Dispose frees the resources the request holds.
		/// </summary>
		public void Dispose() { }
	}
}
