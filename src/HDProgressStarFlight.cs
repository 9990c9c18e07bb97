/*
 * Flies a star and a trailing particle effect from an origin point to a position given by the
 * caller, along a curve taken from an EdgeCollider2D's points. Awake turns the collider points
 * into world-space control points. Play replaces the first and last points with the live start and
 * end, samples cubic Bézier segments into a path, and tweens both objects along it. The shroud
 * fades in when the star starts; on completion the room root is set back to general mode and the
 * shroud fades out.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

public sealed class HDProgressStarFlight : MonoBehaviour
{
	/// <summary>
	/// Seconds both the star and the trail take to travel the path.
	/// </summary>
	private const float TOTAL_DURATION = 1.2f;

	[SerializeField]
	private Transform originPoint;

	[SerializeField]
	private GameObject star;

	[SerializeField]
	private GameObject starsTrailFX;

	[SerializeField]
	private EdgeCollider2D edgeCollider;

	/// <summary>
	/// Kept so that IsPlaying can check the star's flight.
	/// </summary>
	private Sequence tween;

	private List<Vector3> pathControlPoints;
	private List<Vector3> path;

	public HDProgressStarFlight() : base()
	{
		pathControlPoints = new List<Vector3>();
		path = new List<Vector3>();
	}

	/// <summary>
	/// Stop, Clear and Play restart the trail with no particles left over from an earlier flight.
	/// </summary>
	private void ReInitVFX(ParticleSystem particleSystem)
	{
		particleSystem.Stop();
		particleSystem.Clear();
		particleSystem.Play();
	}

	private void StopVFX(ParticleSystem particleSystem)
	{
		particleSystem.Stop();
	}

	private void Awake()
	{
		pathControlPoints.Clear();
		Vector3 pathControlPoint;
		// The points are captured once, so later moves of the collider do not change them.
		foreach (Vector3 point in edgeCollider.points)
		{
			pathControlPoint = edgeCollider.transform.TransformPoint(point);
			pathControlPoints.Add(pathControlPoint);
		}
	}

	public void Play(Vector3 endPosition, Action onStart, Action onComplete)
	{
		Vector3 startPosition = originPoint.parent.TransformPoint(originPoint.localPosition);

		// Needs at least one collider point. The first and last points are overwritten on every
		// call; the ones in between stay as captured.
		pathControlPoints[0] = startPosition;
		pathControlPoints[pathControlPoints.Count - 1] = endPosition;

		path.Clear();
		// Each curve uses four points and shares its last point with the next curve: 4 points give
		// 1 curve, and 7 give 2.
		int curveCount = (pathControlPoints.Count - 1) / 3;
		int n;
		for (int i = 0; i < curveCount; i++)
		{
			n = 20;
			int index = i * 3;
			// j starts at 1, so a joint shared by two curves is not added twice. Each curve adds
			// 20 samples, and the start point is left out because DOPath begins from the object's
			// current position.
			for (int j = 1; j <= n; j++)
			{
				path.Add(Utils.CalculateCubicBezierPoint(pathControlPoints[index + 0], pathControlPoints[index + 1], pathControlPoints[index + 2], pathControlPoints[index + 3], (float)j / (float)n));
			}
		}

		// The trail is placed at the start and restarted before its own path tween begins; that
		// tween runs outside the sequence, so IsPlaying does not track it.
		starsTrailFX.transform.position = startPosition;
		ReInitVFX(starsTrailFX.GetComponent<ParticleSystem>());
		starsTrailFX.transform.DOPath(path.ToArray(), TOTAL_DURATION, PathType.CatmullRom, PathMode.Full3D, 10)
			.SetEase(Ease.InSine);

		tween = DOTween.Sequence()
			.Append(star.transform.DOPath(path.ToArray(), TOTAL_DURATION, PathType.CatmullRom, PathMode.Full3D, 10)
				.SetEase(Ease.InSine)
			)
			.OnStart(delegate
			{
				HDShroudView.FadeIn(null, 0.0f);

				// The star is moved to the start and shown only when the sequence actually begins.
				star.transform.position = startPosition;
				star.SetActive(true);

				if (onStart != null)
				{
					onStart();
				}
			})
			.OnComplete(delegate
			{
				StopVFX(starsTrailFX.GetComponent<ParticleSystem>());

				star.SetActive(false);

				if (onComplete != null)
				{
					onComplete();
				}

				// Runs after the caller's onComplete, so that handler still sees the mode that was
				// in effect during the flight.
				HDRoomRoot.instance.SetMode(Mode.GENERAL);

				HDShroudView.FadeOut(null);
			}
			);
	}

	public bool IsPlaying()
	{
		// A tween that is initialized but not yet complete, such as a paused one, also counts as
		// playing.
		return tween != null && (tween.IsPlaying() || (tween.IsInitialized() && !tween.IsComplete()));
	}
}
