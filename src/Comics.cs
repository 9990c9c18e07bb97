/*
 * Plays a comic strip. It first fades in its own Image, then slides each panel to local x 0 one at
 * a time, plays a voice clip per panel, and advances automatically after 1.25 seconds until the
 * last panel, where a pulsing text appears. A busy flag blocks ShowNext while a slide runs. One
 * more ShowNext after the last panel calls Hide, which fades every child image, destroys the
 * parent object, unloads the "comic" scene and runs the static callback.
 */
using UnityEngine;
using DG.Tweening;

public class Comics : MonoBehaviour
{
    /// <summary>
    /// Static, so it is still reachable after this object is destroyed; Hide invokes it last, if it
    /// is set.
    /// </summary>
    public static TweenCallback callback;

    public GameObject gText;
    public UnityEngine.UI.Image[] iComics;
    public AudioSource sfxHunterHeh, sfxHunterLaugh, sfxHmm, sfxHey;

    /// <summary>
    /// -1 means no panel has been shown yet; the first ShowNext moves it to 0.
    /// </summary>
    private int iCurrentComic = -1;

    /// <summary>
    /// Starts true, so ShowNext calls during the opening fade are ignored.
    /// </summary>
    private bool busy = true;

    void Start()
    {
        Show();
    }

    public void Show()
    {
        Sequence showSequence = DOTween.Sequence();
        showSequence.Append(GetComponent<UnityEngine.UI.Image>().DOFade(1f, 0.25f));
        showSequence.AppendCallback(delegate {
            busy = false;
            ShowNext();
        });
    }

    public void Hide()
    {
        gText.SetActive(false);
        var images = transform.GetComponentsInChildren<UnityEngine.UI.Image>();

        foreach(var image in images) {
            var hideSequence_01 = DOTween.Sequence();
            hideSequence_01.Append(image.DOFade(0f, 0.25f));
        }

        var hideSequence = DOTween.Sequence();
        hideSequence.Append(GetComponent<UnityEngine.UI.Image>().DOFade(0f, 0.25f));
        hideSequence.AppendCallback(delegate {
            GameObject.Destroy(transform.parent.gameObject);
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("comic");
            if (callback != null){
                callback();
            }
        });
    }

    public void ShowNext()
    {
        if (busy)
            return;

        busy = true;
        // Cancels any pending automatic advance, so an explicit call and the timer cannot both
        // move to the next panel.
        CancelInvoke();

        iCurrentComic = iCurrentComic + 1;
        // With four panels, index 4 hides and anything higher returns at once; busy stays true
        // after that, so later calls stop earlier.
        if (iCurrentComic > iComics.Length)
            return;

        if (iCurrentComic == iComics.Length)
        {
            Hide();
            return;
        }

        iComics[iCurrentComic].gameObject.SetActive(true);

        Sequence showSequence = DOTween.Sequence();
        showSequence.Append(iComics[iCurrentComic].transform.DOLocalMoveX(0f, 0.25f).SetEase(Ease.InSine));
        showSequence.AppendCallback(delegate ()
        {
            busy = false;
            Invoke("PlaySoundEffect", 0.25f);
            // Only panels before the last schedule the next one. With four panels, indices 0 to 2
            // advance automatically, and index 3 shows the text and waits for another ShowNext.
            if (iCurrentComic < iComics.Length - 1)
                Invoke("ShowNext", 1.25f);
            else
            {
                gText.SetActive(true);
                var textSequence = DOTween.Sequence();
                textSequence.Append(gText.transform.DOScale(1.03f, 1f).SetEase(Ease.OutSine));
                textSequence.Append(gText.transform.DOScale(1f, 1f).SetEase(Ease.InSine));
                textSequence.Append(gText.transform.DOScale(0.97f, 1f).SetEase(Ease.OutSine));
                textSequence.Append(gText.transform.DOScale(1f, 1f).SetEase(Ease.InSine));
                textSequence.SetLoops(-1);
            }
        });
    }

    private void PlaySoundEffect()
    {
        // Clips map to panel indices 0 to 3; any later panel plays nothing.
        if (!AudioSFX.muted)
        {
            if (iCurrentComic == 0)
            {
                sfxHunterHeh.Play();
            }
            else if (iCurrentComic == 1)
            {
                sfxHunterLaugh.Play();
            }
            else if (iCurrentComic == 2)
            {
                sfxHmm.Play();
            }
            else if (iCurrentComic == 3)
            {
                sfxHey.Play();
            }

        }
    }
}
