/*
 * Handles a tap on a hand booster. Types without an asset entry are ignored, and during a tutorial
 * only the booster the tutorial asks to tap is accepted.
 */
using UnityEngine;

public sealed class HandBoosterSelectCommand : MatchGameCommand {

    [Inject]
    public HandBoosterAssets handBoosterAssets { get; set; }

    [Inject]
    public HandBoosterSelection handBoosterSelection { get; set; }

    [Inject]
    public PopupCommand popupCommand { get; set; }

    public void Execute(BoosterType handBoosterType) {
        if (!handBoosterAssets.ContainsKey(handBoosterType))
            return;

        if(viewInterface.isTutorialActivated()) {
            var tutorialData = viewInterface.getCurrentTutorialData();
            if (tutorialData != null && tutorialData.actionType == TutorialActionType.TAP_BOOSTER && tutorialData.targetBoosterType == handBoosterType) {
                // hide current arrow (or other action like spotlight)
                viewInterface.hideTutorial();
                // show the same action on the Booster asset(in canvas)
                viewInterface.showTutorial();
            } else {
                return;
            }
        }

        // With none of this booster left, the booster shop popup opens for this type instead of a
        // selection being made.
        if (handBoosterAssets[handBoosterType].Amount > 0)
        {
            // Tapping the already selected booster again clears the selection.
            if (handBoosterSelection.Value != handBoosterType)
                handBoosterSelection.Value = handBoosterType;
            else
                handBoosterSelection.clear();
        }
        else
        {
            NewBoosterShopView.boosterType = handBoosterType;
            popupCommand.Open(PopupType.NEW_BOOSTER_SHOP);
        }
    }
}
