/*
 * Opens the data privacy page. OpenDataURL asks Unity Analytics for the URL asynchronously, opens
 * it on success and logs a warning on failure. Releasing the left mouse button while the pointer
 * is over the object's collider also triggers it.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class OptOutHandler : MonoBehaviour {
    private static void OnFailure(string reason) {
        Debug.LogWarning(string.Format("Failed to get data privacy page URL: {0}", reason));
    }

    void OnURLReceived(string url) {
        Application.OpenURL(url);
    }

    public void OpenDataURL() {
        DataPrivacy.FetchPrivacyUrl(OnURLReceived, OnFailure);
    }

    private void OnMouseOver() {
        if (Input.GetMouseButtonUp(0)) {
            OpenDataURL();
        }
    }
}
