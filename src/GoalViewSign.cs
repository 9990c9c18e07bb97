/*
 * Sign-style goal tile: it bounces only its image, 0.25 s up to 1.12 and 0.1 s back, then applies
 * the new count. It reports the SIGN layout type.
 */
using DG.Tweening;
using UnityEngine;

public sealed class GoalViewSign : GoalView
{
	
	public override void AnimateTaking(GoalData? goalData = null)
	{
	    GameObject image = GetImage();
        Sequence sequence = DOTween.Sequence()
            .Append(image.transform.DOScale(Vector3.one * 1.12f, 0.25f))
            .Append(image.transform.DOScale(Vector3.one, 0.1f))
            ;

        if (goalData != null)
        {
            sequence.AppendCallback(() => { OnGoalResultChanged(goalData.Value); });
        }
    }
	
	public override GoalViewType GetGoalViewType()
	{
		return GoalViewType.SIGN;
	}
}
