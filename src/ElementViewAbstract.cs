/*
 * Base view for one grid element. It binds to an ElementData in init and animates moves along a
 * route of cell holders as one DOTween sequence. It flies collected elements to a goal view along
 * Bezier curves in a coroutine, and answers touch hit-tests and the touch and hint pulse tweens.
 * After a change, a move or the start of a goal flight, it tells the GridView through
 * SetElementActionComplete with its Token. SetGrid must run before moves, changes, goal flights or
 * the end of destruction, since those paths use gridView without a null check.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using System;
using strange.extensions.signal.impl;

public abstract class ElementViewAbstract : MatchGameViewAbstract
{

    #region status
    /// <summary>
    /// Copied from ElementData in init. Only swappable elements get a touch pulse from
    /// CreateTouchTween.
    /// </summary>
    bool isSwappable;
    #endregion

    #region file properties
    public Token Token { get; private set; }
    public ElementType ElementType { get; private set; }
    public CellHolder Holder { get; private set; }

    #endregion

    protected GridView gridView;

    [Inject]
    public ModelInterface modelInterface { get; set; }

    protected Sequence floatingSequence;
    /// <summary>
    /// The size is set in init from the element's cell footprint. The center is recomputed on every
    /// TakeTouch call.
    /// </summary>
    Bounds touchBounds = new Bounds();
    /// <summary>
    /// Reset to invalid in the constructor and on every init. Only SetTarget gives it a value.
    /// </summary>
    Token targetElementToken;
    public Token TargetElementToken
    {
        get { return targetElementToken; }
    }

    protected ElementViewAbstract()
    {
        targetElementToken.invalidate();
    }

    Image StatusImage;
    protected override void Awake()
    {
        base.Awake();
        CreateStatusImage();
    }

    protected override void Start()
    {
        base.Start();

    }

    #region getter/setter
    public void SetElementType(ElementType elementType)
    {
        this.ElementType = elementType;
    }

    public void SetGrid(GridView gridView)
    {
        this.gridView = gridView;
    }
    #endregion Getter/setter

    #region init/complete
    /// <summary>
    /// Registers the game object with the grid under its token (only when a grid is set), then
    /// copies token, holder and swappable flag. It clears any old target and derives the touch
    /// area.
    /// </summary>
    public virtual void init(ElementData elementData)
    {
        if (gridView != null && gameObject != null)
        {
            gridView.setElement(gameObject, elementData.token);
        }
        this.Token = elementData.token;

        this.Holder = elementData.Holder;



        this.isSwappable = elementData.isSwappable;
        this.targetElementToken.invalidate();

        // Reset before TransformVector below, because that conversion includes this transform's
        // own scale; a leftover scale, such as one left by a scale tween, would shrink or grow the
        // touch area.
        transform.localScale = Vector3.one;

        Vector2 cellSize = HDConst.GRID_CELL_SIZE;
        // The footprint scales the cell size. For example, an element 2 wide and 1 high gets
        // bounds two cells wide and one cell tall, then converted to world units.
        cellSize.x *= elementData.size.width;
        cellSize.y *= elementData.size.height;

        touchBounds.size = transform.TransformVector(cellSize);

        SetStatusActive(elementData.active);
    }


    public virtual void startFlyingAway()
    {

    }

    /// <summary>
    /// By default the element finishes at once; overrides can animate first and call
    /// onFinishDestroying when done.
    /// </summary>
    public virtual void startDestroying()
    {
        onFinishDestroying();
    }

    protected virtual void onFinishDestroying()
    {
        //The view shall flush itself as last chance to do some aminations
        gridView.CompleteElementRemove(this);
    }

    /// <summary>
    /// The base ignores the data: it refreshes the ground or air state from the current Holder and
    /// reports the action as complete.
    /// </summary>
    public virtual void onChanged(ElementData elementData)
    {
        UpdateLocation();
        gridView.SetElementActionComplete(this.Token);
    }
    #endregion init/complete

    #region targeting
    public void SetTarget(Token targetToken)
    {
        targetElementToken = targetToken;
    }
    #endregion targeting

    #region update physical
    /// <summary>
    /// The grid decides whether the current Holder is on the ground or in the air.
    /// </summary>
    public void UpdateLocation()
    {
        ElementPhysicalLocation location = this.gridView.GetLocation(Holder);
        UpdatePhysicalLocation(location);
    }

    public void UpdateLocation(CellHolder newHolder)
    {
        Holder = newHolder;
        UpdateLocation();
    }

    /// <summary>
    /// GROUND shows the shadow and AIR hides it; any other location leaves it as it is.
    /// </summary>
    public void UpdatePhysicalLocation(ElementPhysicalLocation location)
    {
        if (location == ElementPhysicalLocation.GROUND)
        {
            showShadow();
        }
        else if (location == ElementPhysicalLocation.AIR)
        {
            hideShadow();
        }
    }

    private void showShadow()
    {

    }

    private void hideShadow()
    {

    }
    #endregion

    #region Moving

    /// <summary>
    /// Gets the still-paused sequence, so overrides can add steps before the route tweens. Water
    /// tracks do not lift the element into the air.
    /// </summary>
    protected virtual void OnBeginMoving(Sequence sequence, bool isWaterTrack = false)
    {
        if (!isWaterTrack)
        {
            UpdatePhysicalLocation(ElementPhysicalLocation.AIR);
        }
    }

    /// <summary>
    /// Adds the landing punch after all route steps, except on water tracks.
    /// </summary>
    protected virtual void OnEndMovingJump(Sequence sequence, bool isWaterTrack = false)
    {
        if (!isWaterTrack)
        {
            sequence.Append(transform.DOPunchPosition(HDConst.JUMP_PUNCH, 0.25f, 1, 0f, false).SetEase(Ease.InBack));
        }
    }
    /// <summary>
    /// Runs as the last callback of the move sequence, so the physical state and the completion
    /// report come only after the animation.
    /// </summary>
    protected virtual void OnCompleteMoving()
    {
        UpdateLocation();
        gridView.SetElementActionComplete(this.Token);
    }

    /// <summary>
    /// Builds a paused sequence: the begin hook, one step per route entry, the landing jump, then
    /// the completion callback; only then does it play. Holder is reassigned as the loop walks the
    /// route, so it already holds the last entry while the animation is still running. route must
    /// be non-null here.
    /// </summary>
    public void startMoving(bool isWaterTrack = false)
    {
        Sequence sequence = DOTween.Sequence().Pause();
        OnBeginMoving(sequence, isWaterTrack);

        bool beginMoving = false;
        Vector3 oldPos = transform.position;
        Vector3 toPos = oldPos;
        int holdersCount = route.Count;
        for (int pos = 0; pos < holdersCount; pos++)
        {
            Holder = route[pos];
            // An Undefined entry marks a gap in the route. The next defined holder is reached by
            // shrinking to zero, a short move and growing back, not by a slide.
            if (Holder.Equals(CellHolder.Undefined))
            {
                beginMoving = true;
                continue;
            }

            toPos = gridView.convertToPosition(Holder);
            float duration = gridView.TransformMoveDuration
                (0.11f, oldPos, toPos);

            if (beginMoving)
            {
                beginMoving = false;
                // Read while the sequence is paused, so this is the scale from before the move,
                // and the grow step restores it.
                Vector3 scale = transform.localScale;
                // For example, with a duration of 0.4: shrink 0.1, move (0.4 - 0.1) / 10 = 0.03,
                // grow 0.4 - 0.1 - 0.03 = 0.27, so the three steps still total 0.4.
                float appearDuration = duration / 4;
                sequence.Append(transform.DOScale(0, appearDuration));
                float miniMoveDuration = (duration - appearDuration) / 10;
                sequence.Append(transform.DOMove(toPos, miniMoveDuration));
                sequence.Append(transform.DOScale(scale, duration - appearDuration - miniMoveDuration));
            }
            else
            {
                // Water tracks move linearly at twice the time; other moves ease in quadratically.
                if (isWaterTrack)
                {
                    duration *= 2;
                    sequence.Append(transform.DOMove(toPos, duration));
                }
                else
                {
                    sequence.Append(transform.DOMove(toPos, duration).SetEase(Ease.InQuad));
                }
            }
            // Each step's duration is measured from the previous target, not from the starting
            // position.
            oldPos = toPos;
        }
        // The route is used up once the tweens are built; a new route must be assigned before the
        // next startMoving.
        route.Clear();
        route = null;

        OnEndMovingJump(sequence, isWaterTrack);
        sequence.AppendCallback(OnCompleteMoving);

        sequence.Play();
    }
    #endregion

    #region Flying to Goal
    /// <summary>
    /// Flies along a cubic curve with the default duration and deletes the element from the grid on
    /// arrival. Completion is reported right away, before the flight ends.
    /// </summary>
    public virtual void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        StartCoroutine(FlyToObjectAfterBeingCollected(gameObject, goalView, goalData, BezierType.CUBIC, 0.0f, () =>
        {
            gridView.DeleteElement(this);
        }));
        gridView.SetElementActionComplete(this.Token);
    }

    /// <summary>
    /// Moves gFlying frame by frame from its position to the goal view. t is elapsed seconds over
    /// duration, capped at 1, and is eased for CUBIC and FIREFLY. When t reaches 1 it triggers the
    /// goal's take animation, restores the old parent, resets child image colors and runs the
    /// callback.
    /// </summary>
    protected IEnumerator
        FlyToObjectAfterBeingCollected
        (
            GameObject gFlying,
           GoalAbstractView goalView,
            GoalData? goalData = null,
            BezierType bezierType = BezierType.QUADRATIC,
            float duration = 0f,
            TweenCallback callBack = null)
    {

        Transform prevParent = gFlying.transform.parent;
        // Reparented under the goal view's grandparent and set as last sibling, so it draws above
        // its new siblings during the flight.
        gFlying.transform.SetParent(goalView.transform.parent.parent);
        gFlying.transform.SetAsLastSibling();

        Image[] imageList = gFlying.transform.GetComponentsInChildren<Image>();

        //whether it is Hunter or not
        bool isHunter = goalView is HunterView;
        // A hunter goal always gets a quadratic curve, even when the caller asked for CUBIC.
        if (isHunter)
        {
            bezierType = BezierType.QUADRATIC;
        }
        // 0 for duration input uses default duration depended on bezier type
        // Default duration depends on bezier type
        if (duration == 0)
            duration = bezierType == BezierType.CUBIC ?1.3f:0.5f;
        Vector3 offset = Vector3.zero;
        // The basket offset moves only the control points up by 0.7; start and end stay where they
        // are.
        if (goalView.GetGoalViewType() == GoalViewType.BASKET)
        {
            offset = new Vector3(0f, 0.7f);
        }
        Vector3 startPos = gFlying.transform.position;
        Vector3 endPos = goalView.transform.position;
        // With no offset, start (0,0) and end (10,5) give controlPos1 (3,-6), which dips below the
        // start, controlPos2 (7,11) and the quadratic controlPos (5,11), both above the end.
        Vector3 controlPos1 = new Vector3(startPos.x * 0.7f + endPos.x * 0.3f,
            startPos.y - 6) + offset;
        Vector3 controlPos2 = new Vector3(startPos.x * 0.3f + endPos.x * 0.7f,
            endPos.y + 6) + offset;
        Vector3 controlPos = new Vector3(startPos.x * 0.5f + endPos.x * 0.5f,
            endPos.y + 6) + offset;

        // For HIGHER_ORDER, start (2,8) and end (0,0) give (-2,8), (2,4) and (-2,2): the path
        // swings to the mirrored x and back.
        Vector3 controlPos11 = new Vector3(-startPos.x,
            startPos.y) + offset;
        Vector3 controlPos12 = new Vector3(startPos.x,
            startPos.y - (startPos.y - endPos.y) / 2f) + offset;
        Vector3 controlPos13 = new Vector3(-startPos.x,
            endPos.y + (startPos.y - endPos.y) / 4f) + offset;
        // Raised after the control points are computed, so they still use the unshifted end.
        if (isHunter)
        {
            endPos += Vector3.up * 2.0f;
        }
        // FIREFLY starts 0.3 higher at half scale; it keeps that scale because the per-frame
        // scaling skips it.
        if (bezierType == BezierType.FIREFLY)
        {
            startPos += Vector3.up * 0.3f;
            gFlying.transform.localScale = Vector3.one * 0.5f;
        }
        float timeSinceStarted = 0.0f;
        // Progress is based on Time.time, so the flight lasts duration seconds whatever the frame
        // rate.
        float startedTime = Time.time;
        while (true)
        {
            timeSinceStarted = (Time.time - startedTime) / duration;

            // The cap puts the last frame exactly on endPos. The easing maps 1 to 1, so the break
            // check below still ends the loop.
            if (timeSinceStarted > 1f)
            {
                timeSinceStarted = 1;
            }

            if (bezierType == BezierType.QUADRATIC)
            {
                timeSinceStarted = Math.Min(timeSinceStarted, 1);
                gFlying.transform.position = Utils.CalculateQuadraticBezierPoint(
                    startPos, controlPos,
                    endPos, timeSinceStarted);
            }
            else if (bezierType == BezierType.CUBIC)
            {
                // The eased value replaces t, so it also drives the scale below.
                timeSinceStarted = GetSineInOut(timeSinceStarted);
                gFlying.transform.position = Utils.CalculateCubicBezierPoint(
                    startPos, controlPos1, controlPos2, endPos,
                    timeSinceStarted);
            }
            else if (bezierType == BezierType.HIGHER_ORDER)
            {
                gFlying.transform.position = Utils.CalculateHigherOrderBezierPoint(
                    new Vector3[] { startPos, controlPos11, controlPos12, controlPos13, endPos }
                    , timeSinceStarted
                    );
            }
            else if (bezierType == BezierType.FIREFLY)
            {
                timeSinceStarted = GetSineInOut(timeSinceStarted);

                //set new position
                //distibute with respect to parabola
                Vector3 dif = endPos - startPos;
                // The two control points sit on either side of the chord midpoint, half the
                // perpendicular away. For a chord (4,0) they are the midpoint plus (0,-2) and plus
                // (0,2), giving an S-shaped path.
                Vector3 orthogonalLineVec = new Vector3(dif.y, -dif.x);

                Vector3 middlePoint = (startPos + endPos) * 0.5f;

                gFlying.transform.position = Utils.CalculateCubicBezierPoint(
                    startPos, middlePoint + orthogonalLineVec * 0.5f,
                    middlePoint - orthogonalLineVec * 0.5f, endPos, timeSinceStarted);
            }

            //if not firefly, change scale
            if (bezierType != BezierType.FIREFLY)
                gFlying.transform.localScale = Vector3.one * CalculateScale(timeSinceStarted);


            // Breaks only after the final position and scale have been applied.
            if (timeSinceStarted >= 1f)
            {
                break;
            }
            // One step per rendered frame.
            yield return new WaitForEndOfFrame();
        }

        goalView.AnimateTaking(goalData);
        gFlying.transform.SetParent(prevParent);
        // Every child image collected before the flight is set back to opaque white.
        foreach (Image i in imageList)
        {
            i.color = Vector4.one;
        }
        // callback
        if (callBack != null)
            callBack();
    }

    /// <summary>
    /// 1 + t - 1.5t²: it is 1 at the start, peaks near 1.17 at t = 1/3 and ends at 0.5.
    /// </summary>
    protected float CalculateScale(float t)
    {
        return 1 - (1.5f * t * t) + t;
    }

    /// <summary>
    /// Stays 1 until t = 0.8, then falls linearly to 0 at t = 1.
    /// </summary>
    protected float CalculateTransparency(float t)
    {
        return Mathf.Min(1, 5 - 5 * t);
    }

    /// <summary>
    /// Two sine halves that meet at 0.5 when t = 0.5; 0 maps to 0 and 1 to 1.
    /// </summary>
    protected float GetSineInOut(float t)
    {
        return t <= 0.5f ? ((1.0f - Mathf.Cos(t * Mathf.PI)) / 2f) : (Mathf.Sin((t - 0.5f) * Mathf.PI) / 2f + 0.5f);
    }

    #endregion


    #region Touching

    /// <summary>
    /// True only while the hint tween exists, is active and has passed its first update.
    /// </summary>
    public bool HasHintPlaying()
    {
        return hintTween != null && hintTween.IsActive() && hasHintPlaying;
    }

    /// <summary>
    /// Returns null while a hint plays or when the element is not swappable, so callers must check.
    /// Otherwise it returns a paused 0.7 s sequence: a squash of about 0.127 s, then about 0.573 s
    /// of seven-vibration wobble.
    /// </summary>
    public Tween CreateTouchTween()
    {
        Tween tween = null;
        if (!HasHintPlaying() && isSwappable)
        {
            float duration = 0.7f;
            float durationPerIter = duration / 5.5f;
            float miniDurationPerIter = duration - durationPerIter;
            tween = DOTween.Sequence().Pause()
            .Append(this.transform.DOPunchScale(-0.6f * Vector2.one, durationPerIter, 1, 0f))
            .Append(this.transform.DOPunchScale(0.1f * Vector2.one, miniDurationPerIter, 7, 1f))
            .SetAutoKill()
            ;
        }
        return tween;
    }
    Tween hintTween = null;
    bool hasHintPlaying = false;
    /// <summary>
    /// Three loops of a 0.3 s punch, about 0.9 s in all. It is joined into jointSequence when one
    /// is given, and returned so the caller can control it.
    /// </summary>
    public Tween CreateHintTween(Sequence jointSequence)
    {
        hintTween = this.transform.DOPunchScale(HDConst.ELEMENT_SCALE_PUNCH, 0.3f, 1, 1f)
        .SetLoops(3)
        .OnUpdate(OnHintUpdate)
        .OnComplete(OnHintComplete)
        .OnKill(OnHintKill)
        ;
        if (jointSequence != null)
        {
            jointSequence.Join(hintTween);
        }
        return hintTween;
    }

    /// <summary>
    /// On the first update only, it marks the hint as playing and asks the grid to kill the touch
    /// tween, so the two pulses do not overlap.
    /// </summary>
    void OnHintUpdate()
    {
        if (!hasHintPlaying)
        {
            hasHintPlaying = true;
            gridView.KillElementTouchTween();
        }
    }

    /// <summary>
    /// Dropping the reference also makes HasHintPlaying false.
    /// </summary>
    void OnHintKill()
    {
        OnHintComplete();
        hintTween = null;
    }
    void OnHintComplete()
    {
        hasHintPlaying = false;
    }

    /// <summary>
    /// Only top-layer elements on a defined cell can be picked.
    /// </summary>
    public bool TakeTouch(Vector3 touchPosition)
    {
        bool isPicked = false;

        if (Holder.layer == ElementLayer.TOP && Holder.rc != CellRC.Undefined)
        {
            Vector3 realPosition = transform.position;
            RectTransform rectTransform = GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                // The pivot's distance from the center is subtracted in world units. Pivot
                // (0.5,0.5) gives no shift; pivot (0,0) shifts the center by +0.5 on both axes.
                Vector2 offset = rectTransform.pivot - Vector2.one / 2f;
                realPosition.x -= offset.x;
                realPosition.y -= offset.y;
            }
            // Depth is copied from the touch, so only x and y decide whether the touch hits.
            realPosition.z = touchPosition.z;


            touchBounds.center = realPosition;
            isPicked = touchBounds.Contains(touchPosition);
        }

        return isPicked;
    }


    public virtual void OnSelectedSpecial()
    {

    }

    public virtual void OnSwapRefusedSpecial()
    {

    }
    #endregion Touching


    public virtual void OnBeforeSpread()
    {

    }

    /**
	 * Remove element
	 * @return determines whether shall be removed by normal way
	 */
    public virtual bool Remove()
    {
        return false;
    }


    public void SetStatusActive(bool value = true)
    {
    }
    void CreateStatusImage()
    {
    }

    /// <summary>
    /// When assigned, SetContainer parents another element under it at local origin; when it is not
    /// assigned, SetContainer does nothing.
    /// </summary>
    [SerializeField]
    Transform container;
    ElementViewAbstract containerElement;
    public bool HasContainer()
    {
        return container != null;
    }
    public void SetContainer(ElementViewAbstract element)
    {
        if (HasContainer() && element != null && element.transform != null)
        {
            element.transform.SetParent(container);
            element.transform.localPosition = Vector3.zero;
        }
    }
    public virtual bool HasBean()
    {
        return false;
    }
    public virtual void SetBean(bool value = true)
    {

    }
    
    /// <summary>
    /// Holders for the next startMoving; Undefined entries mark gaps. startMoving clears it and
    /// sets it to null.
    /// </summary>
    public RouteList route;
}
