/*
 * Plays the hammer booster on its Spine skeleton. It holds frozen on the Idle pose until entered,
 * then runs the hammer animation once, calling OnExit halfway through and OnComplete when the clip
 * ends.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public sealed class HDHummerHandBoosterView : BoosterAnimationViewAbstract
{
	private const string ACTION_NAME = "hammer_booster";

	public HDHummerHandBoosterView() : base(BoosterType.HUMMER) { }

    protected override void Start()
    {
        base.Start();
		skeletonGraphic.AnimationState.SetAnimation(0, "Idle", false);
		// A zero time scale keeps the skeleton still on the first Idle frame until OnEnter
		// restores it to 1.
		skeletonGraphic.timeScale = 0.0f;
	}

    protected override void OnEnter(Vector3 localPosition)
	{
        base.OnEnter(localPosition);
		skeletonGraphic.transform.localPosition = localPosition;
		skeletonGraphic.AnimationState.ClearTracks();
		skeletonGraphic.timeScale = 1.0f;
		var animation = skeletonGraphic.AnimationState.SetAnimation(0, ACTION_NAME, false);
		animation.Complete += delegate { OnComplete(); };
		// The hit lands at half the clip's length, so a 1.2 s clip calls OnExit after 0.6 s.
		StartCoroutine(WaitForHit(animation.Animation.duration * 0.5f));
		if (!AudioSFX.muted)
			audioSource.Play();
	}

	System.Collections.IEnumerator WaitForHit(float seconds)
    {
		yield return new WaitForSeconds(seconds);
		OnExit();
    }
}
