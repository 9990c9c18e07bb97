/*
 * Only exposes a TutorialArrow reference for other code to reach; it has no behavior of its own.
 */
using UnityEngine;

public class TutorialShroudRect : MonoBehaviour {
    public TutorialArrow tutorialArrow;
}
