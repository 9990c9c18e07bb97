/*
 * Score bar with three star markers. onScoreSetup places the empty stars along the bar from the
 * star thresholds, and onScoreChanged sets a target score. Update then eases the shown score
 * toward the target, widening the fill mask and popping in each full star whose threshold is
 * crossed.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PlayerScoreView : strange.extensions.mediation.impl.View
{
    public TextMeshProUGUI text;
    public GameObject[] emptyStars, fullStars;
    public GameObject fillMask;

    /// <summary>
    /// The bar spans TOTAL_X units from STARTING_X in the stars' local space; ANIMATION_DURATION
    /// serves both the count-up and the star pop.
    /// </summary>
    private const float STARTING_X = -126f, TOTAL_X = 253f, ANIMATION_DURATION = 0.5f;
    private float totalScore;
    private int[] starScores;
    private int currentScore, startedScore, targetScore;
    private float startedTime;

    /// <summary>
    /// Restarts the tween from the currently shown score, so a new target mid-animation continues
    /// without a jump.
    /// </summary>
    internal void SetTargetScore(int score)
    {
        startedScore = currentScore;
        targetScore = score;
        startedTime = Time.time;
    }

    internal void SetScore(float newScore)
    {
        // Fill width is score / totalScore × 253; with thresholds 1000, 2000 and 3000, totalScore
        // is 3600 and 1800 points fills 126.5.
        if(totalScore > 0)
            fillMask.GetComponent<RectTransform>().sizeDelta = new Vector2(newScore / totalScore * TOTAL_X, fillMask.GetComponent<RectTransform>().sizeDelta.y);
        if(starScores != null)
            for(int i = 0; i < starScores.Length; i++)
                if(currentScore < starScores[i] && newScore >= starScores[i] && fullStars.Length > i)
                {
                    //enable stars and animate
                    fullStars[i].SetActive(true);
                    AnimateStar(fullStars[i]);
                }
        // Truncated to int; this value is the lower bound for the next crossing test.
        currentScore = (int)newScore;
        text.text = "" + currentScore;
    }

    public void PositionStars(int[] starScores)
    {
        this.starScores = starScores;
        // With fewer than three thresholds, totalScore stays 0, so the fill never resizes and the
        // stars keep their positions.
        if(starScores.Length > 2)
        {
            totalScore = starScores[2] * 1.2f;  //Make bar appear to go past third star
            for(int i = 0; i < starScores.Length; i++)
                emptyStars[i].transform.localPosition = new Vector3(STARTING_X + ((float)starScores[i] / totalScore) * TOTAL_X, emptyStars[i].transform.localPosition.y, 0);
        }
    }

    private void AnimateStar(GameObject star)
    {
        Vector3 originalScale = star.transform.localScale;
        star.transform.localScale = Vector3.zero;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(star.transform.DOScale(originalScale, ANIMATION_DURATION).SetEase(Ease.OutBack));
        sequence.Play();
    }

    private void Update()
    {
        if(targetScore != currentScore)
        {
            //Interpolate over .5s, starting quickly and ending smoothly if score hasn't been reached
            if(targetScore > 0 && (Time.time - startedTime < ANIMATION_DURATION))
            {
                // The square root front-loads the motion: a quarter of the way through (0.125 s)
                // the shown score is already halfway. A target of 0 or elapsed time snaps straight
                // to the target.
                float lerpedScore = Mathf.Lerp(startedScore, targetScore, Mathf.Sqrt((Time.time - startedTime) / ANIMATION_DURATION));
                SetScore(lerpedScore);
            }
            else
                SetScore(targetScore);
        }
    }

    public void onScoreChanged(int value)
    {
        SetTargetScore(value);
    }

    public void onScoreSetup(int[] starScores)
    {
        PositionStars(starScores);
        // Shows 0 after positioning; crossing tests then compare against the previous
        // currentScore.
        SetScore(0);
    }
}
