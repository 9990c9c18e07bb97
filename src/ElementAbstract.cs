/*
 * Base behaviour for a grid element: its identity token, the cell it sits in, its clearing state
 * and whether it is active or passive. A hit enters through hit, which calls the virtual onHit.
 * When onHit reports nothing in progress, the element goes passive at once and the sender's
 * onHitComplete runs. clear moves the element into CLEARING, activates it, hits the SUBSTATE layer
 * and any child container, counts the goal and tells the view. Going passive while CLEARING takes
 * the element off the grid, so removal always waits for the active phase to end. OnRemoveComplete
 * then returns the instance to its pool.
 */
using strange.extensions.pool.api;

/// <summary>
/// NONE is the idle value: SetState refuses it and InState treats it as no state at all, so only
/// ResetState brings an element back to it.
/// </summary>
public enum EState
{
    NONE,
    CLEARING,
    HITTING,
	RESISTING,
	SWAPPING,
	BOOSTING,
	DISABLED
}

public abstract class ElementAbstract : IElement
{
    [Inject]
    public Grid grid {get;set;}
    
    public virtual IPool elementPool { get; set; }
    
    [Inject]
    public ElementActivityList elementActivityList {get;set;}
    
    [Inject]
    public ViewInterface viewInterface {get;set;}
    
	/// <summary>
	/// One-cell footprint shared by every element; a larger element overrides Size and may hide
	/// this field with its own.
	/// </summary>
	public static readonly ElementSize size = ElementSize.One;
    
    public TutorialType tutorialType {get;set;}

    private object hitSender;
    private Token token;
    
    public Token Token
    {
        get {return token;}
    }
    
    public virtual ElementSize Size
    {
        get{return size;}
    }
    
    public CellRC RC
	{
        get{return Holder.rc;}
	}
    
    public ElementLayer Layer
	{
        get{return Holder.layer;}
	}

	public virtual ElementLayer LayerDefault
	{
		get{return ElementLayer.TOP;}
	}

    /// <summary>
    /// LastHolder keeps the last valid cell after Holder drops back to Undefined, so code can still
    /// find where a removed element was.
    /// </summary>
    public CellHolder LastHolder { get; private set; }
    public CellHolder Holder { get; private set; }
    public ElementType Type { get; private set; }
    
    private bool isFlyerTarget;
    private bool statusIsActive;
    
    private EState state;
    private bool hasActivity;
    private IElement container;
    private bool hasBean;
    
    public virtual GoalDescriptor GoalDescriptor
    {
        get{return new GoalDescriptor(Type);}
    }

    public System.DateTime Inactivated {get;private set;}
    
    public ElementAbstract(ElementType type)
    {
        Type = type;
    }
    
    [PostConstruct]
    public void onPostConstruct()
    {
        onInstantiated();
    }
    
    /// <summary>
    /// Each call makes a new token, so the view sees a reused instance as a new element; the
    /// element ends up off-grid and passive with no hit sender, child or bean.
    /// </summary>
    public virtual void onInstantiated()
    {
        token = global::Token.create();
        LastHolder = Holder = CellHolder.Undefined;
        hitSender = null;
        statusIsActive = false;
        hasActivity = false;
        container = null;
        hasBean = false;
        isFlyerTarget = false;
    }
    
    public virtual ElementData toElementData()
    {
        ElementData elementData = default(ElementData);
        elementData.token = Token;
        elementData.type = Type;
        elementData.size = Size;
        elementData.rc = RC;
        elementData.layer = Layer;
        // Only an element on the TOP layer that also implements IElementMovable is reported as
        // swappable.
        elementData.isSwappable = (Layer == ElementLayer.TOP && this is IElementMovable);
        elementData.active = statusIsActive;
        
        if (container != null)
        {
            // A contained element is sent along as this element's child data, so the view can draw
            // both together.
            elementData.child = (ElementChildData)container.toElementData();
        }
        
        elementData.hasBean = hasBean;

        return elementData;
    }
    
    /// <summary>
    /// A valid holder sets Holder and LastHolder together. An invalid one clears Holder but leaves
    /// LastHolder on the old cell. For example, an element at a valid cell given
    /// CellHolder.Undefined returns false, has Holder Undefined and keeps that cell in LastHolder.
    /// </summary>
    public virtual bool SetCellHolder(CellHolder newCellHolder)
    {
        bool result = newCellHolder.IsValid();
        if (result)
        {
            LastHolder = Holder = newCellHolder;
            return result;
        }
        
        CellHolder currentHolder = Holder;
        if (currentHolder.IsValid())
        {
            LastHolder = Holder;
            Holder = CellHolder.Undefined;
        }
        
        return result;
    }
    
    public virtual bool IsShuffling
    {
        get{return true;}
    }
    
    public virtual void clear(bool visible = true)
    {
        // SetState fails while the element is already CLEARING, so repeated clears run this body
        // once, until the element goes passive and ResetState runs.
        if (SetState(EState.CLEARING))
        {
            // An element cleared while passive (by a mechanic) goes active first, as resist does, so
            // that it leaves the grid when it goes passive again.
            SetElementActive();
            if(Layer != ElementLayer.SUBSTATE)
            {
                if(RC.IsValid())
                {
                    // Clearing an element above SUBSTATE also hits the SUBSTATE layer of the same cell.
                    grid.HitCell(new CellHolder(RC, ElementLayer.SUBSTATE), this);
                }
            }
            
            if(container != null)
            {
                container.SetElementActive();
                container.hit(this);
            }

            // The goal is counted even for an invisible clear; the flag passed here is the inverse
            // of visible.
            GoalData? boostData = HDGlobal.LevelConfig.Objective.MeasureGoal(GoalDescriptor, !visible);

            if(hasBean)
            {
                HDBonusRoomBeanCounter.instance.CollectBean(this);
            }

            if (visible)
            {
                viewInterface.ClearElement(Token, boostData);
            }
        }
    }
    
    /// <summary>
    /// Going passive first lets a clearing element be removed and deleted from the grid before the
    /// instance goes back to the pool.
    /// </summary>
    public virtual void OnRemoveComplete()
    {
        SetActionComplete();
        ReturnInstance();
    }
    
    virtual protected void onHitComplete(IElement receiver)
    {
    }
    
    private void ReturnInstance()
    {
        if(elementPool != null)
        {
            elementPool.ReturnInstance(this);
        }
    }
    
    /// <summary>
    /// Starts a hit and lets onHit decide whether it stays in progress. When onHit returns true,
    /// the element stays active and hitSender is kept until the subclass finishes. When it returns
    /// false, the hit ends at once.
    /// </summary>
    public void hit(object sender)
	{
        bool isHit = false;
        
        // Only a self-hit skips onHit; a null sender still reaches it. A self-hit counts as an
        // unhandled hit and ends at once.
        if (sender == null ||
            sender != (object)this)
        {
            hitSender = sender;
            isHit = onHit(hitSender);
        }
        
        if (!isHit)
        {
            // An unhandled hit makes the element passive again and notifies the sending element,
            // so the sender can finish its own action.
            SetActionComplete();
            if (hitSender is ElementAbstract)
            {
                (hitSender as ElementAbstract).onHitComplete(this);
            }
            hitSender = null;
        }
    }
    
    virtual protected bool onHit(object sender)
    {
        bool result = false;

        if (sender is IBoostable &&
            sender != this)
        {
            // A clear that the element refuses changes nothing: the hit ends.
            clear();
            result = InState(EState.CLEARING);
        }
        
        return result;
    }
    
    public void Accept(ElementVisitorInterface elementVisitor)
    {
        if (elementVisitor != null)
        {
            elementVisitor.VisitElement(this);
        }
    }
    
    public void SetElementActive()
    {
        SetElementActiveTemp(true);
    }
    
    /// <summary>
    /// Acts only on a real change, so repeated activations open one grid activity and raise
    /// OnActiveChanged once.
    /// </summary>
    private void SetElementActiveTemp(bool value = true)
    {
        if (statusIsActive != value)
        {
            statusIsActive = value;
            if (statusIsActive)
            {
                grid.BeginActivity(this);
            }
            else
            {
                Inactivated = System.DateTime.UtcNow;
                // The element is removed from the grid before its activity ends and is deleted
                // only after, so EndActivity never sees a clearing element still on the grid.
                bool needToDelete = InState(EState.CLEARING);
                
                if (needToDelete)
                {
                    grid.RemoveElement(this);
                }
                
                // Resetting to NONE here allows the next clear to take the element into CLEARING
                // again.
                ResetState();
                
                grid.EndActivity(this);
                
                if (needToDelete)
                {
                    grid.DeleteElement(this);
                }
            }
            
            OnActiveChanged();
        }
    }
    
    virtual protected void OnActiveChanged()
    {}
    
    public bool IsActive()
    {
        return statusIsActive;
    }

    public bool IsPassive()
    {
        return !statusIsActive;
    }

    public void SetActionComplete()
    {
        SetElementActiveTemp(false);
    }

	private void ResetState()
	{
		state = default(EState);
	}
	
	/// <summary>
	/// Refuses NONE and the current state. For example, from NONE SetState(CLEARING) returns true,
	/// and a second call returns false.
	/// </summary>
	private bool SetState(EState value)
	{
		bool result = value != default(EState) && state != value;
		if (result)
		{
			state = value;
		}
		return result;
	}

	/// <summary>
	/// With no argument this is true in any state other than NONE; with an argument it must match
	/// exactly.
	/// </summary>
	public bool InState(EState? anyState = null)
	{
		return state != default(EState) && (anyState == null || anyState == state);
	}
    
    public void SetActivity(bool value)
    {
        hasActivity = value;
    }
    
    public bool HasActivity()
    {
        return hasActivity;
    }

    public virtual void CompleteChange()
    {
        viewInterface.onElementChanged(toElementData());
    }

    public IElement GetContainer()
    {
        return container;
    }
    
    /// <summary>
    /// The child is also added to the grid, not only linked here.
    /// </summary>
    public void SetContainer(IElement element)
    {
        container = element;
        grid.AddElement(element);
    }
    
    public void SetBean(bool value = true)
    {
        hasBean = value;
    }
    
    public bool GetBean()
    {
        return hasBean;
    }

    /// <summary>
    /// Only setting the flag notifies the grid; clearing it does not.
    /// </summary>
    public void SetFlyerTarget(bool value = true)
    {
        isFlyerTarget = value;
        if(value)
        {
            grid.OnElementSetFlyerTarget();
        }
    }

    public bool IsFlyerTarget()
    {
        return isFlyerTarget;
    }
}
