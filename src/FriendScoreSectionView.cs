using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scrolling row of friend scores in the level popups.
/// </summary>
public sealed class FriendScoreSectionView : MonoBehaviour
{
    public ScrollRect scrollRect;
}
