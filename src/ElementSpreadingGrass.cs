/*
 * Grass on the SUBSTATE layer that knits to neighbouring grass in the same layer. Each time it
 * gets a valid cell, it checks the four neighbours and sets a side bit on itself and the opposite
 * bit on each grass neighbour. The bitmask reaches the view through the charge field of the
 * element data. CompleteChange sends data only when bits have been added since the last send. The
 * grass ignores hits.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class ElementSpreadingGrass : ElementAbstract
{
    /// <summary>
    /// A flags enum, so sides combine: TOP and LEFT together are 5.
    /// </summary>
    [System.Flags]
    public enum KnitSide
    {
        NONE = 0,
        TOP = 1,
        BOTTOM = 2,
        LEFT = 4,
        RIGHT = 8
    }
    
    [Inject((int)ElementType.SPREADING_GRASS)]
    public override IPool elementPool { get; set; }

    [Inject]
    public MechanicSpreadingGrass mechanic {get;set;}

	private KnitSide knitSide = KnitSide.NONE;
    
    private bool isModified;

    
    public ElementSpreadingGrass() : base(ElementType.SPREADING_GRASS)
    {
        knitSide = KnitSide.NONE;
    }

    override public ElementLayer LayerDefault
	{
		get{return ElementLayer.SUBSTATE;}
	}

	override public void onInstantiated()
	{
		base.onInstantiated();
		knitSide = KnitSide.NONE;
        isModified = false;
	}

	/// <summary>
	/// The placed grass resets isModified after knitting, so only its neighbours are marked for a
	/// view update here.
	/// </summary>
	override public bool SetCellHolder(CellHolder newCellHolder)
	{
        bool result = base.SetCellHolder(newCellHolder);
        if(result)
        {
            UpdateKnitSide();
            isModified = false;
        }
		return result;
	}
    
    override public ElementData toElementData()
	{
		ElementData elementData = base.toElementData();
		elementData.charge = (int)knitSide;
		return elementData;
	}
    
    private void AddKnitSide(KnitSide side)
	{
		// Bits are only ever added; only onInstantiated resets the mask to NONE.
		knitSide |= side;
        isModified = true;
	}

	override public void CompleteChange()
	{
        if (isModified)
        {
            base.CompleteChange();
            isModified = false;
        }
    }

	/// <summary>
	/// Example: placed with grass above and to the left, this grass gets TOP|LEFT = 5, the upper
	/// grass gains BOTTOM and the left grass gains RIGHT.
	/// </summary>
	private void UpdateKnitSide()
	{
		ElementSpreadingGrass spreadingGrass;

		spreadingGrass = grid.getElement(Holder.rc.up, Holder.layer) as ElementSpreadingGrass;
		if (spreadingGrass != null)
		{
			AddKnitSide(KnitSide.TOP);
			spreadingGrass.AddKnitSide(KnitSide.BOTTOM);
		}

		spreadingGrass = grid.getElement(Holder.rc.down, Holder.layer) as ElementSpreadingGrass;
		if (spreadingGrass != null)
		{
			AddKnitSide(KnitSide.BOTTOM);
			spreadingGrass.AddKnitSide(KnitSide.TOP);
		}

		spreadingGrass = grid.getElement(Holder.rc.left, Holder.layer) as ElementSpreadingGrass;
		if (spreadingGrass != null)
		{
			AddKnitSide(KnitSide.LEFT);
			spreadingGrass.AddKnitSide(KnitSide.RIGHT);
		}

		spreadingGrass = grid.getElement(Holder.rc.right, Holder.layer) as ElementSpreadingGrass;
		if (spreadingGrass != null)
		{
			AddKnitSide(KnitSide.RIGHT);
			spreadingGrass.AddKnitSide(KnitSide.LEFT);
		}
    }
    
    override protected bool onHit(object sender)
    {
        return false;
    }
}
