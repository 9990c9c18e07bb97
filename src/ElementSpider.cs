/*
 * A spider that sits on a plank, is left in place by shuffles, and clears only when its mechanic
 * allows.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class ElementSpider : ElementResistibleAbstract
{
    /// <summary>
    /// Set through SetPlank by the plank itself; null when the spider is on no plank.
    /// </summary>
    private ElementSpiderPlank plank;
    
    [Inject((int)ElementType.SPIDER)]
    public override IPool elementPool{ get; set; }
    
    [Inject]
    public MechanicSpider mechanic {get;set;}
    
    public ElementSpider() : base(ElementType.SPIDER)
    {
        plank = null;
    }
    
    public override bool IsShuffling
    {
        get{return false;}
    }
    
    public override void clear(bool visible = true)
    {
        if(mechanic.canClear(this))
        {
            base.clear(visible);
        }
    }
    
	public void SetPlank(ElementSpiderPlank spiderPlank)
    {
		plank = spiderPlank;
    }
    
    private bool HasPlank(out CellHolder plankHolder)
    {
        bool hasPlank = (plank != null && plank.ContainsSpider(this));
        plankHolder = hasPlank ? plank.Holder : CellHolder.Undefined;
        return hasPlank;
    }
    
    /// <summary>
    /// Moves the spider to the plank the mechanic finds next to the current one, provided that
    /// plank's charge is at least the current one's. For example, moving from a plank with charge 1
    /// to one with charge 2 is allowed, and the reverse is not.
    /// </summary>
    public void TryToMove()
    {
        if (plank != null &&
            plank.ContainsSpider(this)) 
        {
			ElementSpiderPlank prevPlank = plank;
			ElementSpiderPlank nextPlank = mechanic.FindPlankNextToCell(prevPlank.Holder);
            if (nextPlank != null &&
                nextPlank.GetCharge() >= prevPlank.GetCharge())
            {
				// Activating first opens a grid activity that covers the move.
				SetElementActive();
                
				// The old plank must be emptied first, because SetSpider(null) also clears the
				// spider's plank link; doing it after the new link was made would erase that link.
				prevPlank.SetSpider(null);
				nextPlank.SetSpider(this);
                
                viewInterface.SwapSpiderBetweenPlanks(prevPlank.Token, nextPlank.Token);
            }
		}
    }
}
