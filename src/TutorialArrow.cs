using UnityEngine;

/// <summary>
/// The arrow a tutorial shroud points with, placed at the spot it points at (or parked off screen).
/// </summary>
public sealed class TutorialArrow : MonoBehaviour
{
	public void SetOriginalPos(Vector3 pos)
	{
		transform.position = pos;
	}
}
