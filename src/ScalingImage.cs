/*
 * Pulses the object's scale between 0.9 and 1.1 on a sine wave. Each instance gets a random phase
 * offset between 0 and π seconds, so copies don't pulse in step.
 */
using UnityEngine;

public class ScalingImage : MonoBehaviour {
	private float startedRandomTime;

	void Start () {
		startedRandomTime = Random.Range(0, Mathf.PI * 100) / 100;
	}
	
	void Update () {
		transform.localScale = Vector3.one * 1 * (1 + 0.1f * Mathf.Sin(Time.time - startedRandomTime));
	}
}
