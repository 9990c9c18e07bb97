/*
 * Asks a stats server whether the current user has a pending gem refund, credits the gems from the
 * reply, and then asks the server to delete the refund record. Both requests post the user ID from
 * StatsManager as a form field. checkRefunds is a coroutine that reports a network failure or
 * completion through optional callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

using UnityEngine.Networking;

public class RefoundManager
{
    [Inject]
    public Player player { get; set; }

    [Inject]
    public StatsManager statsManager { get; set; }

    private const string SERVER_NAME_RF = "stats.example:60010";

    public void DeleteRefunds()
    {
        WWWForm form = new WWWForm();

        String ID = statsManager.getUserId();

        // A null user ID is replaced by the literal text "ID", so the form field always has a
        // value.
        if (ID == null)
        {
            ID = "ID";
        }

        form.AddField("ID", ID);

        // The request is sent, but its result is never awaited or checked.
        UnityWebRequest.Post("http://stats.example:60010/hcdeleterf/", form).Send();
    }

    public IEnumerator checkRefunds(TweenCallback callback = null, TweenCallback failedCallback = null)
    {
        WWWForm form = new WWWForm();

        String ID = statsManager.getUserId();

        if (ID == null)
        {
            ID = "ID";
        }

        form.AddField("ID", ID);

        string url = "http://stats.example:60010/hccgeckrf/";
        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.Send();

            // Only network errors call failedCallback; an HTTP error reply still goes to the
            // parsing branch.
            if (www.isNetworkError)
            {
                Debug.Log(www.error);

                if (failedCallback != null)
                    failedCallback();
            }
            else
            {
                // The reply is split on semicolons, with "rf" first and the amount second; for
                // example, "rf;25" adds 25 gems. Any other reply credits nothing but still calls
                // callback.
                string[] results = www.downloadHandler.text.Split(';');

                if (results.Length >= 2 && results[0] == "rf" && results[1] != "")
                {
                    player.Gems += int.Parse(results[1]);

                    DeleteRefunds();
                }

                if (callback != null)
                    callback();
            }
        }
    }
}
