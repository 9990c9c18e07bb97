/*
 * Percentage health bar that slides its fill object along a 164-unit track and labels it with the
 * value. SetTargetValue records a start point, and Update eases from the current value toward the
 * target over half a second.
 */
using TMPro;
using UnityEngine;

public class HealthBarView : strange.extensions.mediation.impl.View
{
    public GameObject gFill;
    [SerializeField] public TextMeshProUGUI text;
    [SerializeField] public Texture2D progressBarEmpty;
    [SerializeField] public Texture2D progressBarFull;
    private int currentValue = 100;
    private const float BAR_LENGTH = 164f;
    private int startedValue = 100;
    private int targetValue = 100;
    private const float ANIMATION_DURATION = 0.5f;
    private float startedTime;

    internal void SetTargetValue(int value)
    {
        // Starting from the currently shown value lets a new target interrupt a running animation
        // without a jump.
        startedValue = currentValue;
        targetValue = value;
        startedTime = Time.time;
    }

    internal void SetValue(float newValue)
    {
        // Truncates, so 79.9 shows as 79%.
        currentValue = (int)newValue;
        // Shifts the fill left by the missing share of the track: 75 gives -(25/100)*164 = -41.
        gFill.transform.GetComponent<RectTransform>().localPosition = new Vector3(-((100 - currentValue) * 1f) / ((100)) * BAR_LENGTH, 0);
        setText(string.Format("{0}%", currentValue));
    }

    internal void setText(string value)
    {
        if (text != null)
        {
            this.text.text = value;
        }
    }

    void Update()
    {
        if (targetValue != currentValue)
        {
            var elapsedTime = Time.time - startedTime;

            // A target of zero or less, or time past the duration, snaps straight to the target.
            if (targetValue > 0 && elapsedTime < ANIMATION_DURATION)
            {
                // The square root makes the motion fast early and slow late: 0.125 s into a move
                // from 100 to 60, t = sqrt(0.25) = 0.5 and the bar shows 80.
                var newVal = Mathf.Lerp(startedValue, targetValue, Mathf.Sqrt(elapsedTime/ANIMATION_DURATION));
                SetValue(newVal);
            }
            else
            {
                SetValue(targetValue);
            }
        }
    }

}
