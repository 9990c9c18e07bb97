/*
 * Downloads Unity asset bundles on demand and hands single assets back through callbacks.
 * LoadAssetAsync maps an asset name to its bundle and refreshes the manifest, choosing its version
 * by comparing a number stored in PlayerPrefs with one read from the remote .manifest text. It
 * then loads the bundle and every dependency in parallel coroutines and passes the requested
 * asset, or null, to the caller. Download locations come from FetchDownloadUri: presigned S3 URLs
 * on mobile and console players, a local AssetBundles folder elsewhere. Per-download progress is
 * averaged into the loading view, errors go to the static OnError event, and one instance is kept
 * alive across scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

using Amazon;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

public sealed class HDAssetBundlesMaster : MonoBehaviour
{
    /// <summary>
    /// A system event to handle error from the bundle manager.
    /// </summary>
    [System.Serializable]
    public class ErrorEvent : UnityEvent<string>
    {
    }

    /// <summary>
    /// Only asset names listed here can be loaded; any other name makes LoadAsset call back with
    /// null. Several rooms share one bundle, so loading either room downloads both.
    /// </summary>
    private Dictionary<string, string> assetToBundleMap = new Dictionary<string, string>()
    {
        {"room-4","room-set-01"},
        {"room-5","room-set-01"},

        {"room-6","room-set-02"},
        {"room-7","room-set-02"},

        {"room-8","room-set-03"},
        {"room-9","room-set-03"},

        {"room-10", "room-set-04"},
        {"room-11", "room-set-04"},

        {"room-br2","room-set-05"},

        {"room-br3","room-set-06"}

    };

    /// <summary>
    /// Assigned in Start under the singleton lock, not in Create.
    /// </summary>
    public static HDAssetBundlesMaster Instance { get; private set; }

    public static bool AllBundlesDownloaded { get; private set; }

    public static float InitializeProgress { get; private set; }

    /// <summary>
    /// Holds progress from 0 to 1 per manifest or bundle name, is cleared at the start of each
    /// LoadAsset, and is averaged for the loading bar.
    /// </summary>
    public static Dictionary<string, float> DownloadProgress = new Dictionary<string, float>();

    public enum StorageMode
    {
        REMOTE_RELEASE,
        REMOTE_DEBUG,
    }

    private enum StorageLocation
    {
        AMAZON_STORAGE,
        ASSET_BUNDLES_FOLDER,
        STREAMING_ASSETS
    }

    public const string ASSET_BUNDLES_FOLDER = "AssetBundles";

    private const string VERSION_PREF = "asset-bundle-manifest-version";

    /// <summary>
    /// Chosen once in the static constructor, so it cannot change while the game runs.
    /// </summary>
    private static readonly StorageLocation storageLocation;
    private static readonly string platformName;
    private static readonly object singleton = new object();

    private AssetBundleManifest manifest;

    public static ErrorEvent OnError = new ErrorEvent();

    static HDAssetBundlesMaster()
    {
        // Yields "Android" or "iOS" on those players and null on every other platform.
        platformName = GetPlatformFolder(Application.platform);

        if (Application.isMobilePlatform || Application.isConsolePlatform)
        {
            storageLocation = StorageLocation.AMAZON_STORAGE;
        }
        else
        {
            storageLocation = StorageLocation.ASSET_BUNDLES_FOLDER;
        }
    }

    void Start()
    {
        // The first instance to start becomes Instance and survives scene loads; any later one
        // destroys its own GameObject.
        lock (singleton)
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);

                if (storageLocation == StorageLocation.AMAZON_STORAGE)
                {
                    // The AWS SDK is hooked into this GameObject and told to use UnityWebRequest
                    // only when S3 storage is in use.
                    Amazon.UnityInitializer.AttachToGameObject(gameObject);
                    Amazon.AWSConfigs.HttpClient = Amazon.AWSConfigs.HttpClientOption.UnityWebRequest;
                }
            }
            else if (this != Instance && gameObject != null)
            {
                Destroy(gameObject);
            }
        }
    }

    public static GameObject Create()
    {
        GameObject gameObject = null;
        // Returns the new GameObject, or null when an instance already exists; the new component
        // registers itself as Instance only when its Start runs.
        lock (singleton)
        {
            if (Instance == null)
            {
                gameObject = new GameObject("AssetBundles Master", typeof(HDAssetBundlesMaster));
            }
        }
        return gameObject;
    }

    private static string GetPlatformFolder(RuntimePlatform value)
    {
        switch (value)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
        }
        return null;
    }

    /// <summary>
    /// Reports the URI through a callback because S3 presigning is asynchronous; every caller waits
    /// on a flag set inside the callback.
    /// </summary>
    private void FetchDownloadUri(string bundleName, System.Action<System.Uri> onFetchedUri)
    {
        switch (storageLocation)
        {
            default:
                return;
            case StorageLocation.AMAZON_STORAGE:
                {
                    // The credentials and client are created on the first S3 request and reused
                    // for later ones.
                    if (awsCredentials == null)
                    {
                        awsCredentials = new CognitoAWSCredentials(awsIdentityPoolId, s3Region);
                    }

                    if (amazonS3Client == null)
                    {
                        amazonS3Client = new AmazonS3Client(awsCredentials, s3Region);
                    }

                    // The presigned URL stays valid for seven days from the device's local time.
                    var request = new GetPreSignedUrlRequest
                    {
                        BucketName = GetAmazonBucketName(),
                        Key = bundleName,
                        Expires = System.DateTime.Now.AddDays(7.0)
                    };

                    amazonS3Client.GetPreSignedURLAsync(request, (AmazonServiceResult<GetPreSignedUrlRequest, GetPreSignedUrlResponse> r) =>
                    {
                        System.Uri uri = null;
                        // On any other outcome the callback receives null, which callers treat as
                        // nothing to download.
                        if (r != null && r.Response != null && r.Response.HttpStatusCode == default(System.Net.HttpStatusCode))
                        {
                            uri = new System.Uri(r.Response.Url);
                        }
                        onFetchedUri?.Invoke(uri);
                    });
                }
                return;
            case StorageLocation.ASSET_BUNDLES_FOLDER:
                // Backslashes are turned into forward slashes so the result is a valid file URI of
                // the form working directory/AssetBundles/platform/bundle.
                onFetchedUri?.Invoke(new System.Uri(System.IO.Path.Combine("file://" + System.Environment.CurrentDirectory.Replace("\\", "/"), ASSET_BUNDLES_FOLDER, platformName, bundleName)));
                return;
            case StorageLocation.STREAMING_ASSETS:
                onFetchedUri?.Invoke(new System.Uri(System.IO.Path.Combine("file://" + Application.streamingAssetsPath.Replace("\\", "/"), bundleName)));
                return;
        }
    }

    /// <summary>
    /// Unloads any previous manifest first, so every call rebuilds it from the cache or the
    /// network.
    /// </summary>
    private IEnumerator FetchManifest()
    {
        if (manifest)
        {
            Resources.UnloadAsset(manifest);
            manifest = null;
        }

        yield return new WaitUntil(() => Caching.ready);

        string manifestName = platformName;
        int manifestVersion = GetManifestVersion(-1);

        int remoteManifestVersion = -1;
        bool remoteVersionFetched = false;

        yield return StartCoroutine(FetchRemoteManifestVersion(manifestName, -1, v =>
        {
            remoteManifestVersion = v;
            remoteVersionFetched = true;
        }));

        yield return new WaitUntil(() => remoteVersionFetched);

        // The larger of the stored and remote versions keys the cache; for example, stored 3 and
        // remote 5 on Android give "Android5", and hashing that key means each new version number
        // gets its own cache entry.
        string manifestKey = manifestName + ((remoteManifestVersion > manifestVersion) ? remoteManifestVersion : manifestVersion);

        Hash128 manifestHash = Hash128.Compute(manifestKey);
        CachedAssetBundle cachedManifest = new CachedAssetBundle(manifestName, manifestHash);

        UnityWebRequest request = null;

        // A cached version is requested by name only, and Unity serves it from the cache without a
        // network fetch.
        if (Caching.IsVersionCached(cachedManifest))
        {
            //  Manifest file has been downloaded already, so load it.
            request = UnityWebRequestAssetBundle.GetAssetBundle(manifestName, cachedManifest, 0);
        }
        else
        {
            bool manifestUriFetched = false;
            Uri manifestUri = null;

            FetchDownloadUri(manifestName, (Uri uri) =>
            {
                manifestUri = uri;
                manifestUriFetched = true;
            });

            yield return new WaitUntil(() => manifestUriFetched);

            if (manifestUri != null)
            {
                request = UnityWebRequestAssetBundle.GetAssetBundle(manifestUri, cachedManifest, 0);
                LoadingView.SetProgressVisible(request != null);
            }
        }

        if (request != null)
        {
            // The manifest is small, so it gets a 10 second timeout, against 180 seconds for
            // bundles.
            request.timeout = 10;

            var downloadHandler = new DownloadHandlerAssetBundle(request.url, cachedManifest, 0);
            request.downloadHandler = downloadHandler;

            OnDownloadProgress(manifestName, 0);
            request.SendWebRequest();

            float progress = 0;
            while (!request.isDone && !request.isHttpError && !request.isNetworkError)
            {
                OnDownloadProgress(manifestName, Mathf.Clamp01(progress + 0.01f));
                yield return null;
            }

            // On error the manifest stays null, and the check at the end raises a second error.
            if (request.isHttpError || request.isNetworkError)
            {
                RaiseError(request.error);
            }
            else
            {
                AssetBundle bundle = (downloadHandler != null) ? downloadHandler.assetBundle : null;
                manifest = bundle?.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                bundle?.Unload(false);

                // Records the remote version, so the next call compares against it.
                SetManifestVersion(remoteManifestVersion);

                if (manifest)
                {
                    OnDownloadProgress(manifestName, 1);
                    // Keeps only this manifest version in the cache.
                    Caching.ClearOtherCachedVersions(manifestName, manifestHash);
                }
            }
            request.Dispose();
        }

        // This also covers the case where no download URI was obtained and no request was made.
        if (manifest == null)
        {
            RaiseError("There is not the Asset Bundle Manifest downloaded.");
        }
    }

    /// <summary>
    /// The hash comes from the manifest, so a bundle name the manifest does not know gives an
    /// invalid hash, and the callback receives null without any download.
    /// </summary>
    private IEnumerator LoadBundle(string bundleName, System.Action<AssetBundle> load = null)
    {
        AssetBundle bundle = null;
        Hash128 bundleHash = manifest?.GetAssetBundleHash(bundleName) ?? default;

        if (bundleHash.isValid)
        {
            CachedAssetBundle cachedBundle = new CachedAssetBundle(bundleName, bundleHash);
            UnityWebRequest request = null;

            if (Caching.IsVersionCached(cachedBundle))
            {
                request = UnityWebRequestAssetBundle.GetAssetBundle(bundleName, cachedBundle, 0);
            }
            else
            {
                bool bundleUriFetched = false;
                Uri bundleUri = null;

                FetchDownloadUri(bundleName, (Uri uri) =>
                {
                    bundleUri = uri;
                    bundleUriFetched = true;
                });

                yield return new WaitUntil(() => bundleUriFetched);

                if (bundleUri != null)
                {
                    request = UnityWebRequestAssetBundle.GetAssetBundle(bundleUri, cachedBundle, 0);
                    LoadingView.SetProgressVisible(request != null);
                }
            }

            if (request != null)
            {
                // 180 seconds, since bundles are much larger than the manifest.
                request.timeout = 180;

                var downloadHandler = new DownloadHandlerAssetBundle(request.url, cachedBundle, 0);
                request.downloadHandler = downloadHandler;

                OnDownloadProgress(bundleName, 0);
                request.SendWebRequest();

                while (!request.isDone && !request.isHttpError && !request.isNetworkError)
                {
                    OnDownloadProgress(bundleName, request.downloadProgress);
                    yield return null;
                }

                if (request.isHttpError || request.isNetworkError)
                {
                    RaiseError(request.error);
                }
                else
                {
                    bundle = (downloadHandler != null) ? downloadHandler.assetBundle : null;

                    if (bundle)
                    {
                        OnDownloadProgress(bundleName, 1);
                        // Drops older cached copies of this bundle once the version matching the
                        // manifest hash has loaded.
                        Caching.ClearOtherCachedVersions(bundleName, bundleHash);
                    }
                }
            }
        }

        // Always invoked exactly once, with null on any failure, which LoadAsset relies on to
        // count finished loads.
        load?.Invoke(bundle);
    }

    /// <summary>
    /// Starts the load as a coroutine on this component; load later receives the asset, or null on
    /// failure.
    /// </summary>
    public void LoadAssetAsync<T>(string assetName, System.Action<T> load) where T : UnityEngine.Object
    {
        StartCoroutine(LoadAsset<T>(assetName, load));
    }

    private IEnumerator LoadAsset<T>(string assetName, System.Action<T> load) where T : UnityEngine.Object
    {
        bool assetLoaded = false;

        if (load != null)
        {
            if (assetToBundleMap.TryGetValue(assetName, out string bundleName))
            {
                // Progress from any previous request is discarded, so the bar reflects only this
                // load.
                DownloadProgress.Clear();
                OnDownloadProgress();
                yield return StartCoroutine(FetchManifest());

                if (manifest)
                {
                    List<AssetBundle> bundles = new List<AssetBundle>(2);
                    AssetBundle bundle = null;
                    int counter = 0;

                    // The counter counts the LoadBundle coroutines started; for example, a bundle
                    // with two dependencies gives 3, and the wait below ends once all three
                    // callbacks have added an entry, null or not.
                    counter++;
                    // Only the main bundle's callback stores into bundle, so the asset is looked
                    // up in that bundle and not in a dependency.
                    StartCoroutine(LoadBundle(bundleName, b => bundles.Add(bundle = b)));

                    var depedencies = manifest?.GetAllDependencies(bundleName);
                    if (depedencies != null && depedencies.Length > 0)
                    {
                        foreach (var dependencyBundleName in depedencies)
                        {
                            counter++;
                            StartCoroutine(LoadBundle(dependencyBundleName, b => bundles.Add(b)));
                        }
                    }

                    // Waiting for the dependencies as well lets references from the asset into
                    // dependency bundles resolve when it loads.
                    yield return new WaitWhile(() => bundles.Count != counter);

                    if (bundle != null)
                    {
                        var asset = bundle.LoadAsset<T>(assetName);
                        load?.Invoke(asset);
                        assetLoaded = true;
                    }

                    // WARNING - DO NOT tell Unity to persist the AssetBundle.
                    // Persisting ties that AssetBundle assets to the memory containing the AssetBundle unless the assets are destroyed and the AssetBundle unloaded.
                    foreach (var b in bundles)
                    {
                        // Unload(false) releases the bundles but keeps assets already loaded from
                        // them, including the one just handed to load.
                        b?.Unload(false);
                    }
                }
            }
        }

        // This covers an unmapped name, a missing manifest and a failed main bundle, so load is
        // called exactly once in every case.
        if (assetLoaded == false)
        {
            load?.Invoke(null);
        }
    }

    private void RaiseError(string error)
    {
        // Listeners attached to the static OnError receive the message; nothing here retries.
        OnError.Invoke(error);
    }

    private void RaiseError(System.Exception e)
    {
        if (e != null)
        {
            RaiseError(e.Message);
        }
    }

    private static int GetManifestVersion(int defaultValue)
    {
        // Returns the default, -1 at the call site, when no version has been stored yet.
        return PlayerPrefs.GetInt(VERSION_PREF, defaultValue);
    }

    private static void SetManifestVersion(int value)
    {
        PlayerPrefs.SetInt(VERSION_PREF, value);
    }

    /// <summary>
    /// Downloads the text file "name.manifest" and returns the number from its first line whose key
    /// contains ManifestFileVersion; for example, "ManifestFileVersion: 7" splits into two parts
    /// and yields 7. The default is returned when no URI is obtained, the request fails or no line
    /// matches.
    /// </summary>
    private IEnumerator FetchRemoteManifestVersion(string manifestName, int defaultValue, System.Action<int> onFetchedVersion)
    {
        var manifestFile = manifestName + ".manifest";
        System.Uri fileUri = null;

        bool uriFetched = false;
        FetchDownloadUri(manifestFile, (Uri uri) =>
        {
            fileUri = uri;
            uriFetched = true;
        });

        yield return new WaitUntil(() => uriFetched);

        int currentVersion = defaultValue;

        if (fileUri != null)
        {
            using (var request = UnityWebRequest.Get(fileUri))
            {
                request.timeout = 10;
                request.SendWebRequest();

                while (!request.isDone && !request.isHttpError && !request.isNetworkError)
                {
                    yield return null;
                }

                if (request.isHttpError == false && request.isNetworkError == false)
                {
                    var lines = request.downloadHandler?.text?.Split('\n') ?? Enumerable.Empty<string>();
                    foreach (var line in lines)
                    {
                        var input = line.Split(':');
                        // Lines with more than one colon are skipped, since they split into more
                        // than two parts.
                        if (input.Length == 2 && input[0].Contains("ManifestFileVersion"))
                        {
                            // A value that fails to parse sets currentVersion to 0, not to the
                            // default.
                            int.TryParse(input[1].Trim(), out currentVersion);
                            break;
                        }
                    }
                }
            }
        }

        onFetchedVersion?.Invoke(currentVersion);
    }

    private void OnDownloadProgress(string key, float value)
    {
        DownloadProgress[key] = value;
        OnDownloadProgress();
    }

    /// <summary>
    /// Averages every tracked entry; for example, a finished manifest at 1.0 and a bundle at 0.5
    /// show 0.75. With no entries the bar shows 0.
    /// </summary>
    private void OnDownloadProgress()
    {
        float value = 0;
        foreach (var kvp in DownloadProgress)
        {
            value += kvp.Value;
        }
        if (DownloadProgress.Count > 0)
        {
            value /= DownloadProgress.Count;
        }
        LoadingView.SetProgress(Mathf.Clamp01(value));
    }

    public static void SetStorageMode(StorageMode value)
    {
        PlayerPrefs.SetInt("assetbundles-storage-mode", (int)value);
    }

    public static StorageMode GetStorageMode()
    {
        return StorageMode.REMOTE_RELEASE;
    }

    // Identity pool ID. Value from "Federated Identities" in AWS Console. In format: "--:########-####-####-####-############".
    private const string awsIdentityPoolId = "YOUR_COGNITO_IDENTITY_POOL_ID";

    /// <summary>
    /// The region that the S3 Bucket is located in, from the available Amazon public endpoints.
    /// </summary>
    private static readonly RegionEndpoint s3Region = RegionEndpoint.GetBySystemName(RegionEndpoint.USEast2.SystemName);

    private AmazonS3Client amazonS3Client;
    private CognitoAWSCredentials awsCredentials;

    private static string GetAmazonBucketName()
    {
        string bucketName = string.Empty;
        // The bucket name depends on the storage mode plus the lower-cased platform folder.
        switch (GetStorageMode())
        {
            case StorageMode.REMOTE_RELEASE:
                // Example: Android in release mode gives "valralix-homecraft-android".
                bucketName = "valralix-homecraft-" + platformName.ToLower();
                break;
            case StorageMode.REMOTE_DEBUG:
                bucketName = "debug-valralix-homecraft-" + platformName.ToLower();
                break;
        }
        return bucketName;
    }

    /// <summary>
    /// Clears the in-memory manifest and the stored version and empties the Unity cache, so the
    /// next load downloads everything again; ClearCache returns false while cached bundles are in
    /// use.
    /// </summary>
    public void Reset_DEBUG()
    {
        manifest = null;
        SetManifestVersion(-1);
        if(Caching.ClearCache() == true)
        {
            Debug.Log("Successfully cleaned the cache.");
        }
        else
        {
            Debug.Log("Cache is being used.");
        }
    }
}
