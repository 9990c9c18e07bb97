/*
 * Cycles a set index -1, 0, 1, 2, -1 on each Toggle, notifies subscribers, and captions -1 as
 * "Player" and the others as index plus one (0 shows "1").
 */
using System;
using UnityEngine;
using TMPro;

public sealed class HDStuffSetToggleView : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI caption;

    private int stuffSetIndex = -1;
    private Action<int> onToggle;

    public int GetIndex()
    {
        return stuffSetIndex;
    }

    public void OnToggle(Action<int> action)
    {
        onToggle += action;
    }

    public void Toggle()
    {
        stuffSetIndex = stuffSetIndex == 2? -1 : ++stuffSetIndex;
        // Handlers must be registered through OnToggle first, because the delegate is invoked
        // without a null check.
        onToggle(stuffSetIndex);
        if (caption != null)
        {
            caption.text = stuffSetIndex < 0
                ? "Player"
                : (stuffSetIndex + 1).ToString();
        }
    }
}
