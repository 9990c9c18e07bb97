/*
 * Out-of-moves popup: it shows the gem meter while open and offers to play on with extra moves or
 * give up. It lists the level's goals only when no coupons are at stake. SetLevelObjective and
 * SetBeans must run before Start, which reads their values. Closing costs a life unless an
 * infinite-life timer is running, then opens the level detail popup.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public sealed class OutOfMovesView : PopupView
{
    [Inject] public PopupCommand popupCommand { get; set; }
    [SerializeField] private TextMeshProUGUI txtPrice;
    [SerializeField] private GoalListView goalListView;
    [Inject] public ModelInterface modelInterface { get; set; }
    [Inject] public Player player { get; set; }

    private LevelObjectiveData levelObjectiveData;

    [SerializeField] private GameObject LostCouponsMessage;
    [SerializeField] private TextMeshProUGUI CouponAmount;

    /// <summary>
    /// Set by SetBeans and read once in Start; zero or less shows the goal list instead of the
    /// coupon message.
    /// </summary>
    int coupons = 0;


    public override void Show(TweenCallback callback = null)
    {
        SetGemMeterVisible(true);
        base.Show(callback);
    }

    public override void Hide(TweenCallback callback = null)
    {
        SetGemMeterVisible(false);
        base.Hide(callback);
    }
    protected override void Start()
    {
        base.Start();

        // если мы проиграли из-за нехватки ходов
        bool lostBecauseOfMoves = coupons <= 0;

        //то надо посмотреть все цели (иконками в view)
        goalListView.gameObject.SetActive(lostBecauseOfMoves);

        // Requires SetLevelObjective to have been called, since its goals are read here and built
        // into this popup's own list through the current objective panel.
        if(lostBecauseOfMoves && ObjectiveAbstractView.current != null && goalListView != null)
            ObjectiveAbstractView.current.BuildGoalsList(goalListView, levelObjectiveData.goals);
    }

    public void OnClose()
    {
        // Goal progress is cleared before the level detail popup opens.
        HDGlobal.LevelConfig.Objective.ResetGoalProgress();

        // Infinite lives count only when the stored expiry is a DateTime later than local now; a
        // null or non-DateTime value counts as expired.
        bool isInfiniteLivesCountdown = TimerUtils.GetTimerExpired("infinite-life-expired") is DateTime time && time > DateTime.Now;

        if(!isInfiniteLivesCountdown)
            player.DecreaseLife();

        // The null-conditional skips SetInfiniteLife when Open returns no view.
        popupCommand.Open<LevelDetailMatchView>(PopupType.LEVEL_DETAIL_MATCH)?
            .SetInfiniteLife(isInfiniteLivesCountdown);

        Hide(null);
    }
    private void LevelReplay()
    {
        modelInterface.replayLevel();
    }

    public void OnPlayOn()
    {
        modelInterface.addMoves();
    }

    public override void AdjustLayout()
    {
        RectTransform canvasTransform = transform.parent.GetComponent<RectTransform>();
        float width = canvasTransform.rect.width;
        float height = canvasTransform.rect.height;

        base.AdjustLayout();
    }


    public void SetPrice(int price)
    {
        txtPrice.text = price.ToString();
    }

    public void SetLevelObjective(LevelObjectiveData data)
    {
        levelObjectiveData = data;
    }

    public void SetBeans(int value)
    {
        coupons = value;
        // Zero or negative values hide the message and leave the amount text unchanged; e.g.
        // SetBeans(3) shows X3, SetBeans(0) hides it.
        LostCouponsMessage.SetActive(coupons > 0);
        if (value > 0)
            CouponAmount?.SetText(string.Format("X{0}", coupons));
        else
            return;
    }
}
