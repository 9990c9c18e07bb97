/*
 * A plank with up to two charges that can carry one spider, linked both ways through SetSpider and
 * SetPlank. While the plank has charges left it resists like any resistible element. When it has
 * none and still carries a spider, it clears itself without a view clear, leaves the grid and puts
 * the spider into its cell.
 */
using UnityEngine;
using strange.extensions.pool.api;
public sealed class ElementSpiderPlank : ElementResistibleAbstract
{
    public const byte MAX_CHARGE = 2;
    
    private ElementSpider spider;
    
    [Inject((int)ElementType.SPIDER_PLANK)]
    public override IPool elementPool{ get; set; }
    
    public ElementSpiderPlank() : base(ElementType.SPIDER_PLANK, MAX_CHARGE)
    {
        spider = null;
    }
    
    /// <summary>
    /// With no argument this is true for any spider; with one, only for that spider.
    /// </summary>
    public bool ContainsSpider(ElementSpider testSpider = null)
    {
        return spider != null && (testSpider == null || spider == testSpider);
    }

    public ElementSpider GetSpider()
	{
		return spider;
	}

	/// <summary>
	/// Only empty-to-occupied and occupied-to-empty changes take effect. Putting a spider on an
	/// occupied plank changes nothing and returns false. Removing a spider also returns false.
	/// </summary>
	public bool SetSpider(ElementSpider newSpider = null)
	{
		bool result = false;
		if (spider != null && newSpider == null)
		{
			spider.SetPlank(null);
			spider = null;
		}
		else if (spider == null && newSpider != null)
		{
			spider = newSpider;
			spider.SetPlank(this);
			result = true;
		}
		return result;
	}
    
    override protected bool resist(IElement activator = null)
    {
        bool onResist = true;
        if (spider != null &&
            GetCharge() <= 0)
        {
            ElementSpider sp = spider;
            // Holder is read before the plank leaves the grid, so the spider is placed in the cell
            // the plank held.
            CellHolder ch = Holder;

            clear(false);
            grid.RemoveElement(this);
            grid.setElement(sp, ch);
            sp.SetElementActive();

            viewInterface.ClearElement(Token);

            // Returning false tells the caller the plank has not resisted, because it has been
            // replaced.
            onResist = false;
        }
        else
        {
            onResist = base.resist(activator);
        }
        return onResist;
    }

    override public ElementData toElementData()
    {
        ElementData elementData = base.toElementData();
        if (spider != null)
        {
            elementData.child = (ElementChildData)spider.toElementData();
        }
        return elementData;
    }
    
    public override void OnRemoveComplete()
    {
        // The spider link is cleared after the instance goes back to the pool.
        base.OnRemoveComplete();
        
        if(spider != null)
        {
            spider.SetPlank(null);
            spider = null;
        }
    }
}
