/*
 * On exit, passes the bowl booster, its activator and its activator cell on to the injected
 * SUPER_COLOR command in a single step.
 */
using System.Collections;
using strange.extensions.injector;
using strange.extensions.pool.impl;

public sealed class HDBowlHandBoosterCommand : HDHandBoosterCommand
{
    [Inject(BoosterType.SUPER_COLOR)]
    public BoosterCommand superColorBooster { get; set; }
    
    protected override IEnumerator OnExit()
    {
        superColorBooster.activate(booster, activator, activatorCell);
        yield return null;
    }
}
