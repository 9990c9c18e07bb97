/*
 * When no lives are left, a replay request opens the life shop; otherwise it calls the view's
 * onLevelReplayDismissed.
 */
using UnityEngine;
using DG.Tweening;

public sealed class LevelReplayRequestCommand : MatchGameCommand {
    [Inject] public PopupCommand popupCommand { get; set; }

    public override void Execute()
    {
        if (player.Lives == 0)
        {
            popupCommand.Open(PopupType.LIFE_SHOP);
        }
        else
        {
            viewInterface.onLevelReplayDismissed();
        }
    }
}
