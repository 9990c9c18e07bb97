/*
 * Startup loader that makes sure the Android expansion (OBB) file is present before loading the
 * splash scene. Off Android, or when the main OBB is already found, it loads the splash at once.
 * Otherwise it starts a fetch and a coroutine that polls every half second for the main OBB, opens
 * it through WWW and then loads the splash. OnGUI drives all of this, and the boolean flags keep
 * each step to a single start although OnGUI runs repeatedly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SceneLoaderOBB : MonoBehaviour
{
    // Splash Loader
    private string expPath;
    private string logtxt;
    private bool alreadyLogged = false;
    private bool downloadStarted = false;
    private bool fetchStarted = false;

    private string nextScene = "SceneMenu"; // name of the main scene
    private bool splashIsLoading = false;
    void Start()
    {
    }

    void Update()
    {
    }

    void OnGUI()
    {
        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            GoToSplash();
            return;
        }

        // Main/patch OBB paths
        expPath = GooglePlayDownloader.GetExpansionFilePath();
        // With no expansion path nothing happens on this event; the check repeats on the next GUI
        // event.
        if (expPath != null)
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

            // Runs every GUI event; fetchStarted keeps fetch and coroutine to one start,
            // and downloadStarted keeps the load to one.
            if (mainPath == null) {
                if (fetchStarted) return;
                fetchStarted = true;
                Debug.Log("dbb=> FetchOBB");
                GooglePlayDownloader.FetchOBB();

                StartCoroutine(loadSplashScreen());
            }
            else
            {
                Debug.Log("dbb=> GoToSplash OnGUI");
                GoToSplash();
            }
        }
    }
    
    protected void GoToSplash()
    {
        // splashIsLoading keeps repeated OnGUI calls from starting several async loads.
        if(!splashIsLoading)
        {
            Debug.Log("dbb=> GoToSplash Start");
            splashIsLoading = true;
            SceneManager.LoadSceneAsync("splash");
            Debug.Log("dbb=> GoToSplash Finish");
        }
    }

    protected IEnumerator loadSplashScreen()
    {
        string mainPath;
        // The poll has no limit; it keeps waiting until the main OBB path is found.
        do
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        } while (mainPath == null);

        if (!downloadStarted)
        {
            downloadStarted = true;

            string uri = "file://" + mainPath;

            Debug.Log("dbb=> downloading " + uri);
            WWW www = WWW.LoadFromCacheOrDownload(uri, 0);

            yield return www;

            // On error only a message is shown and logged, and the splash is not loaded.
            if (www.error != null)
            {
                GUI.Label(new Rect(10, 55, Screen.width - 10, 20), "wwww error " + www.error);
                Debug.Log("dbb=> wwww error " + www.error);
            }
            else
            {
                Debug.Log("dbb=> GoToSplash loadSplashScreen");
                GoToSplash();
            }
        }
    }
}
