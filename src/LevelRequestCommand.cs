/*
 * Checks whether a level may start: with zero lives it opens the life shop and leaves the result
 * NONE, otherwise it sets SUCCEED and notifies.
 */
using UnityEngine;

public sealed class LevelRequestCommand : LevelMapCommandAbstract
{
    [Inject] public Player player { get; set; }
    [Inject] public PopupCommand popupCommand { get; set; }

    public void Execute()
    {
        ResetResult();

        if (player.Lives == 0)
            popupCommand.Open(PopupType.LIFE_SHOP);
        else
            SetResult(Result.SUCCEED);
    }
}
