/*
 * Egg mechanic spawning from the top border that also creates nests and removes filled ones. clear
 * takes an egg off the board when a nest lies right below it, in which case the nest catches the
 * egg. It also takes an egg when no cell exists anywhere below it. When
 * ElementEggNest.CLEAR_COMPLETE is set, nests at max charge are marked, and each release clears
 * the marked nests still at max charge. The mark list is emptied on every release.
 */
using System.Linq;
using strange.extensions.pool.api;

public sealed class MechanicEggNest : MechanicSpawnableAbstract
{
    /// <summary>
    /// Nests marked for removal during the current turn.
    /// </summary>
    private ElementList nestsToRemove = new ElementList(10);
    
    public MechanicEggNest() : base(ElementType.EGG, SpawningBorder.TOP)
    {
    }

    public IElement CreateNest(int charge = 0)
    {
        IElement element = elementCreator.CreateNest(charge);
        // A nest created already at max charge is marked at once.
        if (ElementEggNest.CLEAR_COMPLETE)
        {
            MarkNestToRemove(element);
        }
        return element;
    }

    /// <summary>
    /// Only a nest at full charge is added. Calling this earlier does nothing, and nothing stops
    /// the same nest being added twice.
    /// </summary>
    public void MarkNestToRemove(IElement element)
    {
        ElementEggNest nest = element as ElementEggNest;
        if (nest != null && nest.GetCharge() == nest.MaxCharge)
        {
            nestsToRemove.Add(element);
        }
    }

    public override void clear()
    {
        int idx = 0;
        while (idx < Elements.Count)
        {
            IElement element = Elements[idx];
            if (grid.ContainsElement(element))
            {
                ElementEggNest nest = FindNestBelowEgg(element);
                bool checkPassed = nest != null;

                // Without a nest, the egg still leaves if every position below it along down steps
                // has a null cell. A single real cell keeps it.
                if (!checkPassed)
                {
                    checkPassed = true;
                    for (CellRC rc = element.RC.down; checkPassed && grid.hasCell(rc); rc = rc.down)
                    {
                        var cell = grid.getCell(rc);
                        if (cell != null)
                        {
                            checkPassed = false;
                            break;
                        }
                    }
                }

                if (checkPassed)
                {
                    // Called once for each egg taken this turn.
                    retain();

                    // idx is not advanced after RemoveAt, so the element that shifted in is
                    // checked next.
                    Elements.RemoveAt(idx);
                    // The nest catches the egg while it still stands above it: a clear can take
                    // the egg off the grid at once.
                    if (nest != null)
                    {
                        nest.CatchEgg(element);
                    }
                    element.clear(true);
                    continue;
                }
            }
            idx++;
        }
    }

    private ElementEggNest FindNestBelowEgg(IElement egg)
    {
        ElementEggNest nest = null;
        // A non-egg becomes null here, so it finds no nest.
        egg = egg as ElementEgg;
        if (egg != null && Contains(egg))
        {
            if (grid.ContainsElement(egg))
            {
                nest = grid.getTopElement(egg.RC.down) as ElementEggNest;
            }
        }
        return nest;
    }

    protected override void onRelease()
    {
        base.onRelease();

        if (ElementEggNest.CLEAR_COMPLETE)
        {
            int idx = 0;
            while (idx < nestsToRemove.Count)
            {
                ElementEggNest nest = nestsToRemove[idx] as ElementEggNest;
                // The charge is checked again, so a marked nest that lost charge since marking is
                // left in place.
                if (nest != null && nest.GetCharge() == nest.MaxCharge)
                {
                    nestsToRemove.RemoveAt(idx);
                    nest.clear(true);
                    continue;
                }
                idx++;
            }
        }
        nestsToRemove.Clear();
    }
}
