/*
 * Radial progress display. A filled ring animates toward a value, a star marker rotates to the
 * same angle, and the profile image can be swapped.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public sealed class HDRadialProgressBar : MonoBehaviour
{
	[SerializeField]
	private Image profile;

	[SerializeField]
	private Image circle;

	[SerializeField]
	private Transform star;

	public HDRadialProgressBar() : base()
	{

	}

	private void Awake()
	{

	}

	public void SetProfile(Sprite value)
	{
		if (profile != null)
		{
			profile.sprite = value;
		}
	}

	public void SetProgress(float value)
	{
		float from = circle.fillAmount;
		// Maps progress from 0 to 1 onto 20°–340° of the ring. A value of 0.5 gives 180° and a
		// fill of 0.5, and 0 still shows 20/360 of the ring.
		float to = GetAngle(value) / 360.0f;
		// Tweens a factor from 0 to 1 over 0.5 s and lerps the fill from the value it had when the
		// call was made.
		DOTween.To(delegate (float t)
		{
			circle.fillAmount = Mathf.Lerp(from, to, t);
		}, 0.0f, 1.0f, 0.5f);
	}

	public float GetAngle(float value)
	{
		return 20.0f + 320.0f * value;
	}

	public void SetStarPosition(float value)
	{
		if (star != null)
		{
			// Zero or negative progress hides the star by scaling it to zero. Otherwise the star
			// is rotated clockwise to the ring angle; for example, 0.5 turns it -180° around z.
			bool visible = value > 0.0f;
			star.localScale = visible ? Vector3.one : Vector3.zero;

			if (visible)
			{
				star.localRotation = Quaternion.Euler(-GetAngle(value) * Vector3.forward);
			}
		}
	}
}
