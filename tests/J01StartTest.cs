/*
 * Plays a first launch under a German culture: the splash must hide play behind the
 * data-collection popup, accepting must record consent and show play, and pressing play must reach
 * the room scene, which must show the coin amount stored beforehand.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class J01StartTest
{
    [Fact]
    public void J1_StartTheGame()
    {
        TestEngine.Start();
        // Stored before any scene loads so the last assertion can find it, as "4321", in the
        // room's coin text.
        PlayerPrefs.SetInt("CoinAmount", 4321);
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // an EU player is asked first
        // The culture is put back in finally even when an assertion fails, so it does not leak
        // into later code on this thread.
        try
        {
            SceneManager.LoadScene(Scenes.First);
            EngineHost.RunFrames(30);
            Assert.Equal("splash", SceneManager.GetActiveScene().name);
            SplashView splash = Object.FindObjectOfType<SplashView>();
            GameObject play = splash.transform.Find("playButton").gameObject;
            Assert.False(play.activeSelf);
            Assert.True(splash.transform.Find("gdprPopup").gameObject.activeSelf);

            splash.AcceptDataCollecting();
            Assert.True(play.activeSelf);
            Assert.Equal(1, GDPRUtils.GetGDPRShowed());
            Assert.True(GDPRUtils.CanCollectPlayerData());

            play.GetComponent<Button>().onClick.Invoke();
            EngineHost.RunFrames(300);
        }
        finally { CultureInfo.CurrentCulture = culture; }

        Assert.Equal(HDRoomRoot.SCENE, SceneManager.GetActiveScene().name);
        Assert.NotNull(HDRoomRoot.instance);
        Assert.Null(Object.FindObjectOfType<SplashView>());
        Assert.Equal("4321", GameObject.Find("coinsAmountText").GetComponent<TextMeshProUGUI>().text);
    }
}
