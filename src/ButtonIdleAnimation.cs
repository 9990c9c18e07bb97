/*
 * Loops a squash-and-stretch idle animation forever: the scale goes to 1.02 by 0.98, back to 1,
 * then to 0.96 by 1.04, then back to 1, each step taking duration seconds.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonIdleAnimation : MonoBehaviour
{
    [SerializeField]
    public float duration = 0.35f;

	void Start()
    {
        Vector3 to = new Vector3(1.02f, 0.98f, 1f);
        Vector3 to1 = new Vector3(0.96f, 1.04f, 1f);

        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(to, duration).SetEase(Ease.Linear));
        sequence.Append(transform.DOScale(Vector3.one, duration).SetEase(Ease.Linear));
        sequence.Append(transform.DOScale(to1, duration).SetEase(Ease.Linear));
        sequence.Append(transform.DOScale(Vector3.one, duration).SetEase(Ease.Linear));
        // In DOTween, -1 means infinite loops. One cycle is four steps, so 1.4 seconds at the
        // default 0.35.
        sequence.SetLoops(-1);
	}
}
