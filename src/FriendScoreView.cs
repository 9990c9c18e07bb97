using UnityEngine;

/// <summary>
/// One friend's score in the friend-score row.
/// </summary>
public sealed class FriendScoreView : MonoBehaviour
{
}
