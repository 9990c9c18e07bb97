/*
 * At start, moves the object left by yDoc local units (500 by default) when the screen aspect
 * ratio is under 1.4; for example, 1024×768 gives 1.33 and shifts.
 */
using UnityEngine;

public class ShopButtonDoc : MonoBehaviour {
    [SerializeField] private float yDoc = 500;

    private void Start() {
        if((float)Screen.width / Screen.height < 1.4f) {
            var pos = transform.localPosition;
            pos.x -= yDoc;
            transform.localPosition = pos;
        }
    }
}
