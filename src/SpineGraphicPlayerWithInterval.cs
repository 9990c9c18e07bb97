using Spine.Unity;
using UnityEngine;

/// <summary>
/// Replays one animation of the SkeletonGraphic on this object every interval seconds, from
/// Start until CancelInvoke.
/// </summary>
public sealed class SpineGraphicPlayerWithInterval : MonoBehaviour
{
    [SerializeField] private string animationName = "idle";
    [SerializeField] private float interval = 3f;

    private SkeletonGraphic skeletonGraphic;

    private void Start()
    {
        skeletonGraphic = GetComponent<SkeletonGraphic>();
        InvokeRepeating(nameof(PlayAnimation), interval, interval);
    }

    private void PlayAnimation()
    {
        if (skeletonGraphic != null)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, animationName, false);
        }
    }
}
