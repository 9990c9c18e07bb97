/*
 * Tracks beans placed on grid elements while HDBonusRoom.Progress equals
 * BonusRoomProgress.IN_ACTIVE, and animates each collected bean flying to an on-screen counter.
 * Awake keeps one static instance, reads that progress once, and creates the bean view pool only
 * when it matches. PushBeans resets all counts and seeds 5 to 8 beans on random elements.
 * TryPushBean gives newly generated elements a 20% chance of a bean, and CollectBean clears a bean
 * from the tracked set. AnimateBeanCollecting raises collectedBeans at once but
 * collectedBeansToShow only when the flight ends, so the displayed number lags behind GetAmount.
 */
using DG.Tweening;
using strange.extensions.injector.impl;
using strange.extensions.pool.api;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;


public class HDBonusRoomBeanCounter : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later copies destroy their own GameObject, so static callers such as
    /// the element views reach this one.
    /// </summary>
    public static HDBonusRoomBeanCounter instance;

    // Singleton
    static object singletonLock = new object();

    [SerializeField] private TextMeshProUGUI amountView;

    /// <summary>
    /// Tokens of elements now holding a bean; its size is capped at BEAN_CONCURRENT_LIMIT and it is
    /// used to reject duplicates.
    /// </summary>
    private IList<Token> beanElements = new List<Token>();
    /// <summary>
    /// Counts beans placed since the last PushBeans, capped at MAX_BEANS; it is not lowered on
    /// collection, so it limits the total per reset rather than how many are live.
    /// </summary>
    private int beanCount = 0;
    private int collectedBeans = 0;
    /// <summary>
    /// Raised only when a bean's flight animation completes, and it is the value the text shows.
    /// </summary>
    private int collectedBeansToShow = 0;

    // Cached pools
    private IPool<GameObject> beanPool;

    // Parameters
    private const int INITIAL_MIN_BEANS = 5;
    private const int INITIAL_MAX_BEANS = 8;
    private const float BEAN_PROBABILITY = 0.2f;
    private const int BEAN_CONCURRENT_LIMIT = 10;
    private const int MAX_BEANS = 50;
    /// <summary>
    /// Fixed in Awake; when false, PushBeans, TryPushBean and AnimateBeanCollecting do nothing and
    /// the GameObject is inactive.
    /// </summary>
    private bool bonusRoomIsEnabled;

    private void Awake()
    {
        lock (singletonLock)
        {
            if (instance == null)
            {
                instance = this;
                bonusRoomIsEnabled = HDBonusRoom.Progress == BonusRoomProgress.IN_ACTIVE;
                if (bonusRoomIsEnabled)
                {
                    // The pool exists only when enabled; AnimateBeanCollecting checks the same
                    // flag before using it.
                    beanPool = ElementObjectPool.CreatePool("bean-view");
                    UpdateAmountView();
                }

                gameObject.SetActive(bonusRoomIsEnabled);
            }
            else
            {
                // A duplicate counter removes itself, leaving the first instance in place.
                if (gameObject != null && instance.gameObject != gameObject)
                {
                    Destroy(gameObject);
                }
            }
        }
    }


    public int GetAmount()
    {
        return collectedBeans;
    }

    private void UpdateAmountView()
    {
        // Zero shows as empty text rather than "0".
        amountView?.SetText(collectedBeansToShow > 0 ? collectedBeansToShow.ToString() : string.Empty);
    }

    public void AnimateTaking()
    {
        // A 1.1x pulse of 0.2 s in total, then the text refresh, so the new number appears as the
        // pulse ends.
        DOTween.Sequence()
        .Append(transform.DOScale(Vector3.one * 1.1f, 0.1f))
        .Append(transform.DOScale(Vector3.one, 0.1f))
        .AppendCallback(() => UpdateAmountView());
    }

    public void PushBeans(Grid grid)
    {
        beanElements.Clear();
        beanCount = 0;
        // Both counters are reset and the view refreshed even when the room is disabled or the
        // grid is null.
        collectedBeansToShow = collectedBeans = 0;
        UpdateAmountView();

        if (bonusRoomIsEnabled && grid != null)
        {
            // Random.Range with int arguments excludes the maximum, so the +1 makes the range 5 to
            // 8 inclusive.
            int limit = Random.Range(INITIAL_MIN_BEANS, INITIAL_MAX_BEANS + 1);
            // The lambda pushes a bean on each visited element and returns whether fewer than
            // limit beans have been placed; elements PushBean rejects do not raise beanCount.
            grid.ForRandomElement(e =>
            {
                PushBean(e);
                return beanCount < limit;
            });
        }
    }

    private bool AssertElement(IElement element)
    {
        // Only ElementSimple elements can carry beans.
        return element is ElementSimple;
    }

    private bool PushBean(IElement element)
    {
        bool pushResult = false;
        if (AssertElement(element))
        {
            // All four must hold: no bean yet, fewer than 50 placed, fewer than 10 tracked, token
            // not already tracked. With 10 tokens tracked, further pushes fail until CollectBean
            // removes one.
            if (!element.GetBean()
                && beanCount < MAX_BEANS
                && beanElements.Count < BEAN_CONCURRENT_LIMIT
                && !beanElements.Contains(element.Token))
            {
                pushResult = true;
                element.SetBean(true);
                beanElements.Add(element.Token);
                beanCount++;
            }
        }

        return pushResult;
    }

    public bool TryPushBean(IElement element)
    {
        // Beans appear on any new generated element with a certain probability while the event is on
        bool pushResult = false;
        // The float roll is below 0.2 about one time in five; PushBean's limits still apply after
        // it passes.
        if (bonusRoomIsEnabled && Random.Range(0f, 1f) < BEAN_PROBABILITY)
        {
            pushResult = PushBean(element);
        }

        return pushResult;
    }

    public void CollectBean(IElement element)
    {
        // Tracking changes only when the element still has its bean and its token is tracked;
        // otherwise nothing happens.
        if (AssertElement(element)
            && element.GetBean()
            && beanElements.Any()
            && beanElements.Contains(element.Token))
        {
            element.SetBean(false);
            beanElements.Remove(element.Token);
        }
    }

    public void AnimateBeanCollecting(ElementViewAbstract element)
    {
        if (element != null && bonusRoomIsEnabled && element.HasBean())
        {
            // Raised before the animation starts, so GetAmount counts the bean right away.
            collectedBeans++;
            // Clearing the view's bean makes later calls for the same view fail HasBean, so a bean
            // is counted once even though several exit paths call this.
            element.SetBean(false);

            var bean = beanPool.GetInstance();
            // Scale zero hides the pooled bean until the sequence moves it to startPos and sets
            // its scale to one.
            bean.transform.localScale = Vector3.zero;
            // Parented beside the counter and placed last so it draws above its siblings.
            bean.transform.SetParent(transform.parent);
            bean.transform.SetAsLastSibling();

            var startPos = element.transform.position;
            var endPos = transform.position;
            // Control points sit 30% and 70% of the way in x, 6 units below the start and 6 above
            // the end. With start (0,0) and end (10,4) they are (3,-6) and (7,10), so the curve
            // dips, then rises past the end.
            var controlPos1 = new Vector3(startPos.x * 0.7f + endPos.x * 0.3f, startPos.y - 6);
            var controlPos2 = new Vector3(startPos.x * 0.3f + endPos.x * 0.7f, endPos.y + 6);
            const float duration = 1.3f;

            // Trajectory
            DOTween.Sequence()
                .Append(bean.transform.DOMove(startPos, 0))
                .Append(bean.transform.DOScale(Vector3.one, 0))
                .Append(DOTween.To(() => 0, t => bean.transform.position = Utils.CalculateCubicBezierPoint(startPos, controlPos1, controlPos2, endPos, t), 1, duration).SetEase(Ease.InOutSine))
                .Append(bean.transform.DOScale(Vector3.zero, 0))
                .OnComplete(() =>
                {
                    // Update counter
                    collectedBeansToShow++;
                    // The counter text changes only after the pulse, through AnimateTaking's
                    // callback.
                    AnimateTaking();
                    // The bean goes back to the pool only after the flight, already at scale zero.
                    beanPool.ReturnInstance(bean);
                });
        }
    }
}
