using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pooled stripe effect (prefab "stripe-effect"). Play calls its callback when the stripe reaches
/// the elements (BOOSTER_STRIPE_ELEMENTS_HIT_DELAY) and the completion action once the trail has
/// run out (BOOSTER_STRIPE_TRAIL_DELAY + BOOSTER_STRIPE_TRAIL_DURATION).
/// </summary>
public sealed class StripeEffect : MonoBehaviour
{
    private ParticleSystem ps;
    private Action onComplete;

    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public void Play(TweenCallback callback)
    {
        ps?.Play();

        const float hitDelay = HDConst.BOOSTER_STRIPE_ELEMENTS_HIT_DELAY;
        const float trailEnd = HDConst.BOOSTER_STRIPE_TRAIL_DELAY + HDConst.BOOSTER_STRIPE_TRAIL_DURATION;
        DOTween.Sequence()
            .AppendInterval(hitDelay)
            .AppendCallback(() => callback?.Invoke())
            .AppendInterval(trailEnd - hitDelay)
            .AppendCallback(() => onComplete?.Invoke());
    }

    public void OnComplete(Action action)
    {
        // Replaces any earlier action, so only the latest caller is told.
        onComplete = action;
    }
}
