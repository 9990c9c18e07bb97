/*
 * Spins the RectTransform about its z axis by rotatingSpeed degrees per second, one degree per
 * second by default. Awake caches the component, so the object must have a RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotatingImage : MonoBehaviour {
    public float rotatingSpeed = 1.0f;

    private RectTransform rectTransform;

    private void Awake() {
        rectTransform = GetComponent<RectTransform>();
    }

    void Update() {
        rectTransform.Rotate(new Vector3(0, 0, Time.deltaTime * rotatingSpeed));
    }
}
