/*
 * Quit-game popup: resume hides it, and quit ends the application through Application.Quit.
 */
using UnityEngine;

public class QuitGame : PopupView
{
    public void OnResume()
    {
        Hide();
    }

    public void OnClickQuit()
    {
        Application.Quit();
    }
}
