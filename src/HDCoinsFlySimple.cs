/*
 * Plays a one-second coin flight: the object carrying this script jumps to originStartPosition,
 * tweens to the destination with trail particles, then snaps back to the start. PlayAnimation
 * wraps the flight in an outer sequence that calls HDShroudView.FadeIn at the start and passes the
 * caller's callback to HDShroudView.FadeOut at the end.
 */
using UnityEngine;
using DG.Tweening;

public class HDCoinsFlySimple : MonoBehaviour
{
	[SerializeField] private Transform originStartPosition;
	[SerializeField] private GameObject coinIconFX;
	[SerializeField] private GameObject starsTrailFX;
	[SerializeField] private GameObject coinsTrailFX;

	private const float TOTAL_DURATION = 1.0f;

	private void ReInitVFX (ParticleSystem particleSystem)
	{
		particleSystem.Stop();
		particleSystem.Clear();
		particleSystem.Play();
	}

	private void StopVFX (ParticleSystem particleSystem)
	{
		particleSystem.Stop();
	}

	private Sequence CreateCoinFlight (Vector2 startPosition, Vector2 endPosition)
	{
		// Restarting the particle systems clears any trails left from a previous flight.
		coinIconFX.SetActive(true);
		this.ReInitVFX(starsTrailFX.GetComponent<ParticleSystem>());
		this.ReInitVFX(coinsTrailFX.GetComponent<ParticleSystem>());

		float moveTime = TOTAL_DURATION;

		Sequence sequence = DOTween.Sequence()
			.Append(transform.DOMove(endPosition, moveTime))
			.OnStart(
				() => {
					transform.position = startPosition;
				}
			)
			.OnKill(
				() => {
					// The kill handler stops the trails and hides the icon, whether the tween
					// completes or is killed early.
					this.StopVFX(starsTrailFX.GetComponent<ParticleSystem>());
					this.StopVFX(coinsTrailFX.GetComponent<ParticleSystem>());
					coinIconFX.SetActive(false);
				}
			)
			.OnComplete(
				() => {
					transform.position = startPosition;
				}
			);

		return sequence;
	}

	private void Start ()
	{
		coinIconFX.SetActive(false);
	}
	
	public void PlayAnimation (Vector3 destination, TweenCallback onComplete)
	{
		// Positions pass through Vector2, so z is dropped and the move runs at z = 0.
		Sequence sequence = this.CreateCoinFlight(originStartPosition.position, destination);

		DOTween.Sequence()
			.Append(sequence)
			.OnStart(
				() => {
					HDShroudView.FadeIn(null, 0.0f);
				}
			)
			.OnComplete(
				() => {
					HDShroudView.FadeOut(onComplete);
				}
			);
	}
}
