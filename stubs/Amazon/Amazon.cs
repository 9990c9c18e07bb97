// Stand-in for the AWS SDK for Unity (namespaces Amazon, Amazon.Runtime, Amazon.CognitoIdentity, Amazon.S3, Amazon.S3.Model), a server: a pre-signed URL is a file:// URL into the local folder UnityEngine.EngineHost.BundlesPath joined with the object key; nothing leaves the machine.
using System;
using System.IO;
using System.Net;
using UnityEngine;

namespace Amazon
{
	public static class UnityInitializer
	{
		public static void AttachToGameObject(GameObject gameObject) { }
	}

	public static class AWSConfigs
	{
		public enum HttpClientOption { UnityWebRequest }
		public static HttpClientOption HttpClient { get; set; }
	}

	public sealed class RegionEndpoint
	{
		RegionEndpoint(string systemName) { SystemName = systemName; }
		public string SystemName { get; }
		public static readonly RegionEndpoint USEast2 = new RegionEndpoint("us-east-2");
		public static RegionEndpoint GetBySystemName(string systemName) => new RegionEndpoint(systemName);
	}
}

namespace Amazon.Runtime
{
	public class AmazonServiceResult<TRequest, TResponse>
	{
		internal AmazonServiceResult(TResponse response) { Response = response; }
		public TResponse Response { get; }
	}
}

namespace Amazon.CognitoIdentity
{
	public class CognitoAWSCredentials
	{
		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { }
	}
}

namespace Amazon.S3.Model
{
	public class GetPreSignedUrlRequest
	{
		public string BucketName { get; set; }
		public string Key { get; set; }
		public DateTime Expires { get; set; }
	}

	// HttpStatusCode stays default: making a pre-signed URL needs no request.
	public class GetPreSignedUrlResponse
	{
		public string Url { get; internal set; }
		public HttpStatusCode HttpStatusCode { get; }
	}
}

namespace Amazon.S3
{
	using Amazon.CognitoIdentity;
	using Amazon.Runtime;
	using Amazon.S3.Model;

	public class AmazonS3Client
	{
		public AmazonS3Client(CognitoAWSCredentials credentials, RegionEndpoint region) { }

		// Answers at once with file://<EngineHost.BundlesPath>/<Key>.
		public void GetPreSignedURLAsync(GetPreSignedUrlRequest request, Action<AmazonServiceResult<GetPreSignedUrlRequest, GetPreSignedUrlResponse>> callback)
		{
			string file = Path.GetFullPath(Path.Combine(EngineHost.BundlesPath, request.Key ?? ""));
			var response = new GetPreSignedUrlResponse { Url = new Uri(file).AbsoluteUri };
			callback?.Invoke(new AmazonServiceResult<GetPreSignedUrlRequest, GetPreSignedUrlResponse>(response));
		}
	}
}
