/*
 * Shows the remaining-moves counter. Each change updates the text and either plays a pooled
 * particle burst when the count rose by exactly one, or a pop-in five-moves-left banner when a
 * player move brings it to five. It also launches pooled coin flights from the counter to a
 * target, with particle bursts at both ends before the callback.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PlayerMovesView : strange.extensions.mediation.impl.View
{
    public GameObject gFiveMovesLeft;
    public GameObject image;
    public TextMeshProUGUI text;
    /// <summary>
    /// Starts at 0, so a first update to 1 plays the particle burst.
    /// </summary>
    private int lastMovesAmount;
    private static Vector3 vTextPosOutsideScreen = new Vector3(0f, 2000f, 0f);

    internal void onPlayerMovesChanged(int playerMoves, bool moveByPlayer = true)
    {
        // Only a rise of exactly one bursts; e.g. 4 to 5 bursts and skips the banner, while 6 to 5
        // with moveByPlayer true shows the banner.
        if(lastMovesAmount == playerMoves-1)
            PlayParticle();
        else if(moveByPlayer && playerMoves == 5)
            PlayFiveMovesLeft();

        lastMovesAmount = playerMoves;
        if(text != null)
            text.text = lastMovesAmount.ToString();
    }

    internal void PlayParticle()
    {
        GameObject go = MoveParticles.instance.GetPooledObject();
        go.SetActive(true);
        go.transform.position = text.transform.position;
        go.GetComponent<ParticleSystem>().Play();
    }

    public void StartCoinFlight(Vector3 endPosition, System.Action onComplete)
    {
        PlayParticle();
        
        GameObject go = RewardCoins.instance.GetPooledObject();
        go.SetActive(true);
        // Init gets the counter position, a point at the target's x with y 5, and the target. Its
        // completion lambda bursts particles at the target and then calls onComplete if one was
        // given.
        go.GetComponent<RewardCoin>().Init(text.transform.position, new Vector3(endPosition.x, 5, 0), endPosition, () => {
            GameObject go2 = MoveParticles.instance.GetPooledObject();
            go2.SetActive(true);
            go2.transform.position = endPosition;
            go2.GetComponent<ParticleSystem>().Play();
            
            if(onComplete != null)
                onComplete();
        });
    }

    private void PlayFiveMovesLeft()
    {
        // The banner is deactivated at the end of each showing, so unless something reactivates
        // it, this plays at most once.
        if(gFiveMovesLeft.activeSelf)
        {
            Sequence sequence = DOTween.Sequence();
            // Scales up to full size over 0.3 s. After a 0.5 s delay it shrinks to zero over 0.3
            // s, then moves offscreen and deactivates.
            sequence.Append(gFiveMovesLeft.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
                 .AppendCallback(() =>
                  {
                      Sequence sequence1 = DOTween.Sequence();
                      sequence1.SetDelay(0.5f);
                      sequence1.Append(gFiveMovesLeft.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack))
                    .AppendCallback(() =>
                    {
                        gFiveMovesLeft.transform.localPosition = vTextPosOutsideScreen;
                        gFiveMovesLeft.SetActive(false);
                        return;
                    });
                      return;
                  });
        }
    }
}
