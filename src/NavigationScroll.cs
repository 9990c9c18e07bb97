/*
 * Scrolls the assigned ScrollRect to its bottom (normalized vertical position 0) when the object
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigationScroll : MonoBehaviour {
	public ScrollRect myScrollRect;

	void Start () {
		myScrollRect.verticalNormalizedPosition = 0;
	}
}
