/*
 * Refreshes the player's gem and life displays from the Player model, then, if the user is logged
 * in to Facebook, fetches app requests. Execute makes no use of the coroutine helpers it inherits.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public sealed class NextActionCommand : RoomCoroutineAbstract
{
    [Inject]
    public Player player { get; set; }

    [Inject]
    public PlayerLevelProgress playerLevelProgress { get; set; }
    
    [Inject]
    public TutorialSubject tutorialSubject { get; set; }
    
    [Inject]
    public PlayerLifeTimer playerLifeTimer { get; set; }
    
    [Inject]
    public PlayerGems playerGems { get; set; }
    
    [Inject]
    public PopupCommand popupCommand { get; set; }
    
    [Inject]
    public FacebookManager facebookManager { get; set; }

    public void Execute()
    {
        playerGems.SetAmount(player.Gems, false);
        // Both the current life count and the time a life was last gained go to the timer.
        playerLifeTimer.Tick(player.Lives, player.LifeIncreased);

        if (facebookManager.IsLoggedIn())
        {
            // The empty callback means nothing runs here when the request finishes.
            facebookManager.GetAppRequests( () => { } );
        }
    }
   
}
