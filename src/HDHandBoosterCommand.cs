/*
 * Base for hand booster commands that run in two phases. activate stores the booster, activator
 * and cell, then runs OnEnter. On success it reports the booster type and cell to the shared
 * HandBoosterSubject. Each command attaches itself to that subject after construction. When the
 * subject reports EXIT for the same booster type, the command starts its OnExit coroutine.
 */
using UnityEngine;
using strange.extensions.injector;

public abstract class HDHandBoosterCommand : BoosterCommand, ObserverInterface
{
    [Inject]
    public HandBoosterSubject handBoosterSubject { get; set; }

    /// <summary>
    /// Set by activate and read by OnEnter and OnExit in subclasses.
    /// </summary>
    protected IBoostable booster;
    protected IElement activator;
    protected CellRC activatorCell;

    public override void OnPostConstruct()
    {
        base.OnPostConstruct();
        handBoosterSubject.Attach(this);
    }

    protected virtual CellRC TransformActivatorCell(CellRC? rc = null)
    {
        if (activator == null)
            return CellRC.Undefined;
        return activator.RC;
    }

    public override void activate(IBoostable booster, IElement activator = null, CellRC? rc = null)
    {
        this.booster = booster;
        this.activator = activator;
        // Must run before OnEnter, because subclasses read activatorCell there.
        activatorCell = TransformActivatorCell(rc);

        if (OnEnter())
        {
            handBoosterSubject.SetBoosterType(booster.BoosterType, activatorCell);
        }
    }

    protected virtual bool OnEnter()
    {
        return activator != null;
    }

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        // Every attached command receives each notification. A null booster means this command
        // never activated, and the type check keeps other boosters' exits from starting this
        // coroutine.
        if (theChangedSubject == handBoosterSubject)
        {
            if (handBoosterSubject.GetState() == HandBoosterSubject.State.EXIT)
            {
                if(booster != null)
                {
                    if(handBoosterSubject.GetBoosterType() == booster.BoosterType)
                    {
                        StartCoroutine(OnExit());
                    }
                }
            }
        }
    }
    protected abstract System.Collections.IEnumerator OnExit();
}
