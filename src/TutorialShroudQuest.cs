/*
 * Holds a tutorial hint that can be slid to a given world x, keeping its y and z; Dismiss destroys
 * the whole object.
 */
using UnityEngine;

public class TutorialShroudQuest : MonoBehaviour {
    public GameObject gHint;

    public void UpdateHintPosition(float x) {
        gHint.transform.position = new Vector3(x, gHint.transform.position.y, gHint.transform.position.z);
    }

    public void Dismiss() {
        Destroy(gameObject);
    }
}
