/*
 * Popup for leaving a level; resume hides it. Quit calls ShowBanner on an Android Java class,
 * shows the loading screen and runs the level-escape command. It then raises the canvas sorting
 * order and cancels the popup with a callback that rolls the level back in the model.
 */
using DG.Tweening;
using UnityEngine;

public class QuitLevelView : PopupView
{
    [Inject] public ModelInterface modelInterface { get; set; }
    [Inject] public LevelEscapeCommand levelEscapeCommand { get; set; }

    public void OnResume()
    {
        Hide();
    }

    public void OnQuit()
    {
        AndroidJavaClass ad = new AndroidJavaClass("com.lin.sdk.ad.AdManager");
        ad.CallStatic("ShowBanner");
        LoadingView.SetVisible(true);
        levelEscapeCommand.Execute();
        gameObject.GetComponent<Canvas>().sortingOrder = 6;
        OnCancel(new TweenCallback(RollbackLevel));
    }

    public void RollbackLevel()
    {
        modelInterface.rollbackLevel();
    }
}
