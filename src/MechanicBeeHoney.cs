/*
 * Bee mechanic spawning from the top border that also hands out bee honey from its own element
 * pool. Honey obtained through spawnBeeHoney is tracked in a group, and only tracked honey can be
 * cleared. Clearing takes it out of the group. Other elements use the base spawnable logic. init
 * must run first because it fetches the honey pool, and reset empties the group.
 */
using System.Collections.Generic;
using strange.extensions.pool.api;

public sealed class MechanicBeeHoney : MechanicSpawnableAbstract
{
    private readonly ElementType spreadType;
    
    private IPool spreadPool;

    /// <summary>
    /// Honey handed out and not yet cleared.
    /// </summary>
    private ElementList spreadGroup = new ElementList(10);

    public MechanicBeeHoney() : base(ElementType.BEE, SpawningBorder.TOP)
    {
        this.spreadType = ElementType.BEE_HONEY;
    }

    public override void init()
    {
        base.init();
        spreadPool = elementCreator.getElementPool(this.spreadType);
    }

    public IElement spawnBee()
    {
        var element = createElement();
        return element;
    }

    public IElement spawnBeeHoney()
    {
        // A pooled instance that is not an IElement comes back as null and is not tracked.
        IElement element = spreadPool.GetInstance() as IElement;
        if (element != null)
        {
            spreadGroup.Add(element);
        }
        return element;
    }

    public override bool canClear(IElement element)
    {
        bool result = false;
        if (element != null)
        {
            if (element.Type == spreadType)
            {
                result = canClearBeeHoney(element);
            }
            else
            {
                result = base.canClear(element);
            }
        }
        return result;
    }

    public override bool clear(IElement element)
    {
        bool result = false;
        if (element != null)
        {
            if (element.Type == spreadType)
            {
                result = clearBeeHoney(element);
            }
            else
            {
                // Non-honey elements report true whatever base.clear returns.
                base.clear(element);
                result = true;
            }
        }
        return result;
    }

    private bool canClearBeeHoney(IElement element)
    {
        return element != null && spreadGroup.Contains(element);
    }

    private bool clearBeeHoney(IElement element)
    {
        bool bRes = false;
        if (canClearBeeHoney(element))
        {
            spreadGroup.Remove(element);
            bRes = true;
        }
        return bRes;
    }

    public override void reset()
    {
        base.reset();
        spreadGroup.Clear();
    }
}
