/*
 * Pops the object in with a 0.25-second overshooting scale-up. After three seconds, or earlier if
 * OnDismissed is called, it scales down over 0.25 seconds, destroys itself and runs the optional
 * callback. isDismissing stops the timed and the manual dismissal from both starting the exit.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialShroudMap : MonoBehaviour {
    private TweenCallback callBack;
    private bool isDismissing;

    void Start() {
        var DOTweenSequence = DOTween.Sequence();
        DOTweenSequence.Append(transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));

        Invoke("OnDismissed", 3f);
    }

    public void SetCallBack(TweenCallback callBack) {
        this.callBack = callBack;
    }

    public void OnDismissed() {
        if(isDismissing) {
            return;
        }

        isDismissing = true;
        var DOTweenSequence = DOTween.Sequence();
        DOTweenSequence.Append(transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack)).AppendCallback(
            () => {
                // Destroy takes effect at the end of the frame, so the callback below still runs.
                Destroy(gameObject);

                if(callBack != null)
                    callBack();
            });
    }
}
