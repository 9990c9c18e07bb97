/*
 * A torch whose charge is LIT_CHARGE (0) or NO_LIGHT_CHARGE (1). It clears only when its mechanic
 * allows, tells the mechanic about each removal, and asks the mechanic to retain whenever it is
 * placed in a valid cell.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class ElementTorch : ElementChargeableAbstract
{
    public const byte LIT_CHARGE = 0;
    public const byte NO_LIGHT_CHARGE = 1;
    
    private const byte MAX_CHARGE = 1;
    
    [Inject((int)ElementType.TORCH)]
    public override IPool elementPool { get; set; }
    
    [Inject]
    public MechanicTorch mechanic {get;set;}

	public ElementTorch() : base(ElementType.TORCH, MAX_CHARGE)
	{
	}
    
    public override void clear(bool visible = true)
    {
        if(mechanic.canClear(this))
        {
            base.clear(visible);
        }
    }
    
    public override void OnRemoveComplete()
    {
        mechanic.clear(this);
        base.OnRemoveComplete();
    }

    /// <summary>
    /// A lit torch ignores the hit, which ends. An unlit one resists through the base, and then the
    /// mechanic is told to retain.
    /// </summary>
    override protected bool resist(IElement activator = null)
    {
        bool onResist = false;
        if(GetCharge() > 0)
        {
            onResist = base.resist(activator);
            mechanic.retain();
        }
        return onResist;
    }
    
	override public bool SetCellHolder(CellHolder newCellHolder)
	{
        bool result = base.SetCellHolder(newCellHolder);
        if(result)
        {
            // The mechanic retains only after a successful placement; placing the torch in an
            // invalid cell skips it.
            mechanic.retain();
        }
        return result;
    }
}
