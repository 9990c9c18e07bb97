/*
 * Ice mechanic that spreads ice once per release unless ice was cleared or retained that turn.
 * Clearing an ice element or calling RetainIce sets a flag that skips the next spread and is then
 * reset. Otherwise a random held element, ice or generator, asks the grid for a nearby replaceable
 * element, which gets wrapped in new ice through the replace command.
 */
using System.Linq;
using strange.extensions.injector;
using strange.extensions.pool.api;

public sealed class MechanicIce : MechanicElementAbstract
{
    [Inject(ElementType.ICE_GENERATOR)]
    public IPool iceGeneratorPool { get; set; }

    [Inject]
    public ElementReplaceCommand elementReplaceCommand { get; set; }
    
    /// <summary>
    /// Set by a successful clear or by RetainIce. Consumed by the next onRelease.
    /// </summary>
    private bool iceIsRetained;

    public MechanicIce() : base(ElementType.ICE)
    {
    }

    /// <summary>
    /// Only ElementIce qualifies, so generators held in Elements are not cleared here.
    /// </summary>
    public override bool canClear(IElement element)
    {
        return element is ElementIce && base.canClear(element);
    }

    public override bool clear(IElement element)
    {
        bool idRemoved = base.clear(element);
        if (idRemoved)
        {
            iceIsRetained = true;
        }
        return idRemoved;
    }

    public ElementIce createIce()
    {
        return createElement() as ElementIce;
    }

    public ElementIceGenerator createIceGenerator()
    {
        IElement element = iceGeneratorPool.GetInstance() as IElement;
        ElementIceGenerator iceGenerator = element as ElementIceGenerator;
        if (iceGenerator != null)
        {
            // Generators join Elements so they can be picked as spread sources.
            Elements.Add(iceGenerator);
        }
        return iceGenerator;
    }

    public void RetainIce()
    {
        iceIsRetained = true;
    }

    protected override void onRelease()
    {
        base.onRelease();
        if (iceIsRetained)
        {
            iceIsRetained = false;
        }
        else
        {
            spreadIce();
        }
    }

    private void spreadIce()
    {
        IElement foundElement = findFreezingElement();
        if (foundElement != null)
        {
            ElementIce iceNode = createIce();
            if (iceNode != null)
            {
                // The ice takes the found element as protegee before the replacement swaps it in
                // on the grid.
                iceNode.setProtegee(foundElement);
                elementReplaceCommand.setReplacement(foundElement, iceNode);
                elementReplaceCommand.Execute();
            }
        }
    }

    private IElement findFreezingElement()
    {
        IElement foundElement = null;
        // Makes up to 81 random picks, which may repeat, and stops at the first replaceable
        // element found. An empty list returns null.
        for (int total = Elements.Count(), tryCount = 0; total > 0 && foundElement == null && tryCount < 81; tryCount++)
        {
            int idx = UnityEngine.Random.Range(0, total);
            IElement iceParent = Elements.ElementAt(idx);
            if (iceParent != null)
            {
                foundElement = grid.FindNextReplaceableElement(iceParent.RC);
            }
        }
        return foundElement;
    }
}
