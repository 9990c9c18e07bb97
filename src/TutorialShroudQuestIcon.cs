/*
 * Tutorial overlay piece holding an arrow, a description text and a hint.
 * UpdateHintPositionToCameraPosition moves the hint to the main camera's world x while keeping its
 * y and z, and OnDismissed destroys the object.
 */
using TMPro;
using UnityEngine;

public class TutorialShroudQuestIcon : MonoBehaviour {
    public TutorialArrow arrow;
    public TextMeshProUGUI txtDescription;
    public GameObject gHint;

    public void UpdateHintPositionToCameraPosition() {
        gHint.transform.position = new Vector3(Camera.main.transform.position.x, gHint.transform.position.y, gHint.transform.position.z);
    }

    public void OnDismissed() {
        Destroy(gameObject);
    }
}
