/*
 * Plays out a Spine skeleton's first animation and then removes the object. Start divides that
 * animation's duration by the time scale and passes the result to the Destroy coroutine by name.
 * The coroutine spawns an optional particle prefab at once, waits out the delay, spawns an
 * optional follow-up prefab, then destroys the object. Both prefabs go under the same parent, at
 * this object's local position offset by −400 on z, and are placed last among their siblings.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class SpineDestroyer : MonoBehaviour {
    public SkeletonGraphic skeletonGraphic;
    public GameObject prefabParticle;
    public GameObject prefabAfterParticle;

    void Start() {
        // For example, a 1.2-second animation at time scale 2 gives a 0.6-second delay.
        StartCoroutine("Destroy", skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).animations.Items[0].duration / skeletonGraphic.timeScale);
    }

    IEnumerator Destroy(float delay) {
        if(prefabParticle != null) {
            var instantiated = Instantiate(prefabParticle, transform.parent);
            instantiated.transform.localPosition = transform.localPosition + new Vector3(0, 0, -400);
            instantiated.transform.SetAsLastSibling();
        }

        yield return new WaitForSeconds(delay);

        if (prefabAfterParticle != null) {
            var instantiated = Instantiate(prefabAfterParticle, transform.parent);
            instantiated.transform.localPosition = transform.localPosition + new Vector3(0, 0, -400);
            instantiated.transform.SetAsLastSibling();
        }
        Destroy(gameObject);
    }
}
