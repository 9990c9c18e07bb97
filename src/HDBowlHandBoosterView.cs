/*
 * Bowl booster animation: on entry it plays its audio source unless sound effects are muted, and a
 * coroutine calls OnExit 0.5 seconds later whatever the audio state.
 */
using strange.extensions.mediation.impl;
using System.Collections;
using UnityEngine;

public sealed class HDBowlHandBoosterView : BoosterAnimationViewAbstract
{
    public HDBowlHandBoosterView() : base(BoosterType.BOWL) { }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnter(Vector3 localPosition)
    {
        base.OnEnter(localPosition);

        StartCoroutine(WaitForHit(0.5f));
        if (!AudioSFX.muted)
        {
            audioSource.Play();
        }
    }

    private IEnumerator WaitForHit(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        OnExit();
    }
}
