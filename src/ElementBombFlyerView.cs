/*
 * Animates a rocket flyer that ignites, flies a spiral path to a target, and then plays an
 * explosion there. init looks up four Spine animations into static fields shared by every
 * instance, resets the rocket transform and loops the idle clip. StartFlying plays ignition and
 * starts BuildFlightPath, which waits one frame, builds cubic Bézier control points, samples them
 * into path and sums flightDistance. It then starts DoFlightPath, which tweens the rocket along
 * path for flightDistance / SPEED seconds. On arrival it plays the end clip, hides the rocket,
 * starts destruction and calls the stored completion callback. path must be filled before
 * DoFlightPath reads it; the ignition wait or the stagger delay gives BuildFlightPath that time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using Animation = Spine.Animation;

public sealed class ElementBombFlyerView : ElementBombView
{
    /// <summary>
    /// Flight speed in world units per second: a flightDistance of 12 gives a 2 second tween.
    /// </summary>
    const float SPEED = 6f;
    /// <summary>
    /// Radius that the spiral control points grow toward around the start position.
    /// </summary>
    const float MAX_RADIUS = 2.2f;
    /// <summary>
    /// Multiplier the rocket scales up by in mid-flight before it shrinks back.
    /// </summary>
    const float ALTITUDE_SCALE = 1.2f;

    [SerializeField] private SkeletonGraphic explosionSkeleton;
    [SerializeField] private Transform rocketship;
    [SerializeField] private Transform defeatPoint;
    [SerializeField] private SkeletonGraphic rocketshipSkeleton;

    private Vector3 targetPosition;
    /// <summary>
    /// Stored by StartFlying and invoked at 60% of the end animation, before that clip completes.
    /// </summary>
    private DG.Tweening.TweenCallback OnTargetAchieved;

    /// <summary>
    /// Static, so the first instance whose init sees a null field fills it for every later flyer.
    /// </summary>
    private static Animation defeatAnimation;
    private static Animation flightAnimation;
    private static Animation ignitionAnimation;
    private static Animation idleAnimation;

    /// <summary>
    /// Captured in Awake so each init can put the rocket back where the prefab placed it.
    /// </summary>
    private Vector3 initialRocketshipPosition;
    private Quaternion initialRocketshipRotation;
    private Vector3 lastPosition;

    /// <summary>
    /// Sum of the distances between consecutive control points plus the final leg to the target; it
    /// sets the tween duration.
    /// </summary>
    private float flightDistance;
    /// <summary>
    /// Filled and then cleared within BuildFlightPath; path is cleared only when the flight tween
    /// completes.
    /// </summary>
    private List<Vector3> controlPoints = new List<Vector3>();
    private List<Vector3> path = new List<Vector3>();

    protected override void Awake()
    {
        base.Awake();
        
        initialRocketshipPosition = rocketship.localPosition;
        initialRocketshipRotation = rocketship.localRotation;
    }

    public override void init(ElementData elementData = default)
    {
        if (explosionSkeleton != null)
        {
            if (defeatAnimation == null)
            {
                defeatAnimation = explosionSkeleton.SkeletonData.FindAnimation("end");
            }
            
            if (flightAnimation == null)
            {
                flightAnimation = explosionSkeleton.SkeletonData.FindAnimation("flying");
            }
            
            if (ignitionAnimation == null)
            {
                ignitionAnimation = explosionSkeleton.SkeletonData.FindAnimation("start");
            }

            if (idleAnimation == null)
            {
                idleAnimation = explosionSkeleton.SkeletonData.FindAnimation("idle");
            }

            // Zero scale hides the rocket until DoFlightPath sets it to one.
            rocketship.localScale = Vector3.zero;
            rocketship.localPosition = initialRocketshipPosition;
            rocketship.localRotation = initialRocketshipRotation;
            
            explosionSkeleton.transform.localPosition = Vector3.zero;
            // The explosion is drawn first, behind its siblings, while idle; at detonation it is
            // moved to last.
            explosionSkeleton.transform.SetAsFirstSibling();
            explosionSkeleton.AnimationState.SetAnimation(0, idleAnimation, true);
        }

        base.init(elementData);
    }

    public IEnumerator StartFlying(int flyerIndex, int flyerCount, Vector3 endPosition,
        DG.Tweening.TweenCallback onHitNear, DG.Tweening.TweenCallback onTakeoff, DG.Tweening.TweenCallback onComplete)
    {
        targetPosition = endPosition;
        OnTargetAchieved = onComplete;
        
        // Ignition replaces idle on track 0; the returned entry is polled below for timing.
        var ignitionTrack = explosionSkeleton.AnimationState.SetAnimation(0, ignitionAnimation, false);
        // Runs alongside this coroutine; the path is built one frame later.
        StartCoroutine(BuildFlightPath(flyerIndex, flyerCount));

        if (flyerIndex == 0)
        {
            // Only the first flyer waits for 40% of ignition before signalling the near hit.
            yield return new WaitUntil(() => ignitionTrack.TrackTime > ignitionAnimation.Duration * 0.4f);
        
            onHitNear?.Invoke();

            // This threshold is absolute track time in seconds, not a fraction of the clip.
            yield return new WaitUntil(() => ignitionTrack.TrackTime > 0.44f); // перед самим взрывом
        }
        else {
            // Later flyers jump straight to the end of ignition and take off without waiting.
            ignitionTrack.TrackTime = ignitionAnimation.Duration;
        }
        
        StartCoroutine(DoFlightPath(flyerIndex, flyerCount, onTakeoff));
    }
    
    private IEnumerator BuildFlightPath(int flyerIndex, int flyerCount)
    {
        yield return null; // wait for flyer position updated
        
        var startPosition = rocketship.position;
        flightDistance = 0;
        
        // Vector3.Angle is unsigned, 0 to 180 degrees between the target direction and the
        // rocket's up axis.
        var toTarget = (targetPosition - startPosition).normalized;
        var angle = Vector3.Angle(toTarget, rocketship.rotation * Vector3.up);

        // The z of the cross product tells which side the target lies on, which turns the angle
        // into a signed value from -180 to 180.
        angle = Vector3.Cross(toTarget, rocketship.rotation * Vector3.up).z < 0f ? -angle : angle;
        
        // A lone flyer turning 90 degrees or more gets sign 0 and no extra loop. For example,
        // angle 120 gives 120 - 45 = 75 degrees, and angle 30 gives 30 - 45 + 360 = 345 degrees.
        int sign = angle < 90f || flyerCount > 1 ? 1 : 0;
        
        var corkscrewAngle = angle - 45f + sign * 360;
        // One segment per 5 degrees, plus one: 75 degrees gives ceil(15) + 1 = 16 segments.
        var cpCount = Mathf.CeilToInt(corkscrewAngle / 5f) + 1; // segments count
        
        controlPoints.Add(startPosition);
        var lastControlPoint = startPosition;
        var rocketshipRotation = rocketship.rotation;
        var radius = 0f;

        // 16 segments give 47 loop points turned 75 / 47 ≈ 1.6 degrees apart. With the start and
        // final points that makes 49 = 3 × 16 + 1, exactly what 16 chained cubic segments need.
        for (float i = 0, cpTotalCount = cpCount * 3 - 1, rotationToFlyerDirection = corkscrewAngle / cpTotalCount; i < cpTotalCount; i++)
        {
            // The radius moves toward MAX_RADIUS by a fraction equal to the current Time.deltaTime
            // at each step, so the spiral widens outward.
            radius = Mathf.Lerp(radius, MAX_RADIUS, Time.deltaTime);
            
            // Each point lies radius units from the start along the rotated up axis, so the points
            // sweep around the start.
            var cp = startPosition + rocketshipRotation * Vector3.up * radius;

            controlPoints.Add(cp);

            flightDistance += Vector3.Distance(cp, lastControlPoint);
            
            lastControlPoint = cp;

            rocketshipRotation *= Quaternion.Euler(0, 0, -rotationToFlyerDirection);
        }
        
        var toPoint = (targetPosition - lastControlPoint).normalized;
        // The last control point sits 0.5 units short of the target along the approach, so the
        // sampled path ends there.
        controlPoints.Add(targetPosition - toPoint * .5f);
        // The distance is counted to the target itself, not to the shortened end point.
        flightDistance += Vector3.Distance(targetPosition, lastControlPoint);

        for (int i = 0; i < cpCount; i++)
        {
            // Segment i uses points 3i to 3i+3; t runs from 1/20 to 1, skipping t = 0, which
            // repeats the previous segment's end.
            for (int j = 1, p = i * 3; j <= 20; j++)
            {
                path.Add(Utils.CalculateCubicBezierPoint(
                    controlPoints[p],
                    controlPoints[p + 1],
                    controlPoints[p + 2],
                    controlPoints[p + 3],
                    (float) j/ 20)
                );
            }
            
        }
        
        controlPoints.Clear();
    }

    private IEnumerator DoFlightPath(int flyerIndex, int flyerCount, DG.Tweening.TweenCallback onTakeoff)
    {
        // The rocket's own skeleton loops its flight clip; the explosion skeleton is animated
        // separately.
        rocketshipSkeleton.AnimationState.SetAnimation(0, flightAnimation, true);
        rocketship.localScale = Vector3.one;

        if (flyerIndex > 0)
        {
            // Staggered takeoff: index 1 waits 1.1 s and index 2 waits 1.65 s.
            yield return new WaitForSeconds((flyerIndex + 1) * .55f);
        }
        
        // Seeds the frame-to-frame heading calculation in OnUpdate.
        lastPosition = rocketship.position;

        var duration = flightDistance / SPEED;
        
        // PathMode.Ignore leaves rotation to OnUpdate; InQuad makes the rocket accelerate along
        // the path.
        var flight = rocketship.DOPath(path.ToArray(), duration, DG.Tweening.PathType.Linear, DG.Tweening.PathMode.Ignore)
            .SetEase(DG.Tweening.Ease.InQuad)
            .OnUpdate(() =>
            {
                // Keeps the moving flyer drawn above its siblings every frame.
                transform.SetAsLastSibling();
                
                var toFly = (rocketship.position - lastPosition).normalized;
                // Points the rocket's up axis along the direction moved since the last frame, with
                // the facing kept on the Z axis.
                rocketship.rotation = Quaternion.LookRotation(Vector3.forward, toFly);
                lastPosition = rocketship.position;
            })
            .OnComplete(() => { path.Clear(); });

        // Only the last flyer fires onTakeoff, 0.1 s later through the prepended interval.
        if (flyerIndex + 1 == flyerCount)
        {
            DG.Tweening.DOTween.Sequence()
                .AppendCallback(onTakeoff)
                .PrependInterval(0.1f);
        }
        
        var scale = rocketship.localScale;
        var targetScale = scale * ALTITUDE_SCALE;
        
        // The rocket scales up for a quarter of the flight, holds, then scales back for the last
        // quarter: a 2 s flight gives 0.5 s, 1 s and 0.5 s.
        var rocketShipSkeletonT1 = duration / 4;
        var rocketShipSkeletonT3 = duration / 4;

        DG.Tweening.DOTween.Sequence()
            .Append(rocketship.DOScale(targetScale, rocketShipSkeletonT1))
            .AppendInterval(duration - rocketShipSkeletonT1 - rocketShipSkeletonT3)
            .Append(rocketship.DOScale(scale, rocketShipSkeletonT3));
        
        #region defeat
        // Detonation waits until the path tween has stopped playing.
        yield return new WaitWhile(() => flight.IsPlaying());
        
        explosionSkeleton.transform.position = targetPosition;
        // The explosion is placed at the target, then shifted by defeatPoint's local offset.
        explosionSkeleton.transform.localPosition += defeatPoint.localPosition;
        explosionSkeleton.transform.SetAsLastSibling();
        
        var defeatTrack = explosionSkeleton.AnimationState.SetAnimation(0, defeatAnimation, false);

        if (defeatTrack != null)
        {
            // When the end clip completes, element destruction starts and the rocket is hidden
            // again.
            defeatTrack.Complete += entry =>
            {
                startDestroying();

                rocketship.localScale = Vector3.zero;
            };
            
            yield return new WaitUntil(() => defeatTrack.TrackTime > defeatAnimation.Duration * 0.25f);

            // The rocket vanishes at 25% of the explosion, before the completion callback at 60%.
            rocketship.DOScale(Vector3.zero, 0);

            yield return new WaitUntil(() => defeatTrack.TrackTime > defeatAnimation.Duration * 0.6f);

            OnTargetAchieved?.Invoke();
        }
        #endregion
    }
}
