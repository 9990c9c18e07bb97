/*
 * Scrolls a RawImage's texture sideways by advancing its uvRect x every frame by deltaTime times
 * (speed + extraSpeed). With the default speed and no extra speed, that is 0.005 UV units per
 * second. SwitchMap is a coroutine that shrinks and then restores the object's scale over about
 * two seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Ocean : MonoBehaviour {
    public RawImage rawImage;

    public float speed = 0.005f;
    public float extraSpeed;

    private float switchingStartedTime;

    private IEnumerator SwitchMap(bool toLeft) {
        switchingStartedTime = Time.time;
        while (true) {
            var timeDif = Time.time - switchingStartedTime;
            // factor follows sin(t·π/2), which is 0 at t=0, 1 at t=1 and back to 0 at t=2. Scale
            // therefore dips to 0.5 at one second and returns to 1, and once t exceeds 2 the loop
            // snaps scale to exactly 1 and ends.
            var factor = Mathf.Sin(timeDif * Mathf.PI / 2f);

            transform.localScale = Vector3.one * (1 - factor * 0.5f);

            if (timeDif > 2) {
                transform.localScale = Vector3.one;
                break;
            }

            yield return null;
        }
    }

	void Update() {
        rawImage.uvRect = new Rect(rawImage.uvRect.x + Time.deltaTime * (speed + extraSpeed), rawImage.uvRect.y, rawImage.uvRect.width, rawImage.uvRect.height);
    }
}
