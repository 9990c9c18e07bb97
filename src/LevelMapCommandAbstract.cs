/*
 * Base for level-map commands that report an outcome to observers. Subclasses call ResetResult at
 * the start of Execute and later call SetResult. SetResult notifies every attached observer, but
 * only when the value actually changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class LevelMapCommandAbstract : RoomCoroutineAbstract, ObservationSubjectInterface
{
    public enum Result : int
    {
        NONE = 0,
        FAILED = 1,
        SUCCEED = 2
    }

    private List<ObserverInterface> observerList;
    protected Result result;

    public LevelMapCommandAbstract()
    {
        observerList = new List<ObserverInterface>();
        ResetResult();
    }

    public void Attach(ObserverInterface observer)
    {    
        // Null and already attached observers are ignored, so each observer gets one Update per
        // change.
        if(observer != null && !observerList.Contains(observer))
            observerList.Add(observer);
    }

    public void Detach(ObserverInterface observer)
    {
        if(observer != null && observerList.Contains(observer))
            observerList.Remove(observer);
    }

    protected void Notify()
    {
        // The observer count is read once before the loop, and entries are visited by index rather
        // than with an enumerator.
        var count = observerList.Count();
        for(int i=0; i<count; i++)
        {            
            var observer = observerList.ElementAt(i);
            if(observer != null)
                observer.Update(this);
        }
    }

    public Result GetResult()
    {
        return result;
    }

    protected void SetResult(Result newResult)
    {
        // Setting the same result twice notifies once. ResetResult changes the value silently, so
        // a later SUCCEED after a reset always notifies.
        if(result != newResult)
        {
            result = newResult;
            Notify();
        }
    }

    protected void ResetResult()
    {
        result = Result.NONE;
    }
}
