/*
 * Popup shown before a level starts. Show fills in the level number, switches to replay mode when
 * asked and locks boosters for new players. Play runs the level request command; the view observes
 * that command and, when the result is SUCCEED, shows the loading view and passes LoadLevel to
 * Hide, which unloads the current room if one is found and loads the stored level number.
 */
using UnityEngine;
using UnityEngine.Assertions;
using strange.extensions.context.api;
using DG.Tweening;

public class LevelDetailView : PopupView, ObserverInterface
{
    [Inject]
    public LevelRequestCommand levelRequestCommand { get; set; }

    [Inject]
    public LevelLoadCommand levelLoadCommand { get; set; }

    [Inject]
    public FacebookManager facebookManager { get; set; }

    [SerializeField]
    private HDTextLocalization levelText;
    [SerializeField]
    private HDTextLocalization playButtonText;
    [SerializeField]
    private GameObject gPlay;

    private bool isReplay = false;
    [SerializeField]
    private BoosterButtonView[] boosterButtonViews;

    [SerializeField]
    private FriendScoreSectionView friendScoreSectionView;

    private int levelNumber;
    private TutorialShroudRect tutorialShroudRect;

    protected override void Start()
    {
        base.Start();
        ObjectiveAbstractView.InitCurrent(ObjectivePlaceType.LEVELDETAILPLACE);
        // Attaching here pairs with the Detach in OnDestroy, so a destroyed view is no longer
        // notified.
        levelRequestCommand.Attach(this);
    }

    protected override void OnDestroy()
    {
        levelRequestCommand.Detach(this);
        base.OnDestroy();
    }

    public void OnPlay()
    {
        levelRequestCommand.Execute();
    }

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        // Notifications from other subjects and failed requests are ignored, leaving the popup
        // open.
        if (theChangedSubject == levelRequestCommand && levelRequestCommand.GetResult() == LevelMapCommandAbstract.Result.SUCCEED)
        {
            Hide(LoadLevel);
            LoadingView.SetVisible(true);
        }
    }

    public void Show(Player player, bool isPlay = true)
    {
        // SetText receives this format and levelNumber as the value for {0}.
        var levelText = "Level {0}";
        var playButtonText = "REPLAY";

        levelNumber = player.LevelNumber;
        this.levelText.SetText(levelText, levelNumber);

        // Replay mode relabels the play button; isReplay is only ever set to true in this class,
        // so later cancels on the same instance are ignored too.
        if(!isPlay)
        {
            this.playButtonText.SetText(playButtonText, HDLocalization.Domain.MAIN);
            isReplay = true;
        }
            

        Show();

        // Lock boosters for early users
        if (player.LastPlayedLevelNumber < 10) // lower than 10, turn on booster lock
        {
            // A last played level of 9 locks each booster button; 10 or more leaves them as they
            // are, since nothing here unlocks them.
            for (int i = 0; i < boosterButtonViews.Length; i++)
            {
                boosterButtonViews[i].Lock();
            }
        }
    }

    public override void OnCancel()
    {
        // In replay mode cancel does nothing, so the popup stays open.
        if (!isReplay)
        {
            base.OnCancel();

            // Scrolls the friend score list back to its start over half a second.
            DOTween.To(
                () => friendScoreSectionView.scrollRect.horizontalNormalizedPosition,
                x => friendScoreSectionView.scrollRect.horizontalNormalizedPosition = x,
                0,
                .5f)
            .SetEase(Ease.InExpo);
        }
    }

    private void LoadLevel()
    {
        // Depends on the room root's object, named "VEDIOREWARD" in HDRoomRoot.Awake; if absent, the room is not
        // unloaded but the level still loads.
        GameObject contextView = GameObject.Find("VEDIOREWARD");
        if (contextView)
        {
            HDRoomRoot roomRoot = contextView.GetComponent<HDRoomRoot>();
            if (roomRoot != null)
            {
                roomRoot.UnloadCurrentRoom();
            }
        }

        levelLoadCommand.Execute(levelNumber);
    }

    public void InviteFacebookFriends()
    {
        facebookManager.InviteFriends();
    }
}
