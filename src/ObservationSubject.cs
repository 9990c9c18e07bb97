/*
 * Keeps a list of observers and lets subclasses call Notify, which passes the subject to each
 * observer's Update in attach order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class ObservationSubject: ObservationSubjectInterface
{
    

    private List<ObserverInterface> observerList;

    public ObservationSubject()
    {
        observerList = new List<ObserverInterface>();
    }

    public void Attach(ObserverInterface observer)
    {
        // Null and already attached observers are ignored, so each observer appears in the list at
        // most once.
        if ((observer != null) && (!observerList.Contains(observer)))
        {
            observerList.Add(observer);
        }
    } // Attach //

    public void Detach(ObserverInterface observer)
    {
        // Detaching a null or unknown observer does nothing.
        if ((observer != null) && (observerList.Contains(observer)))
        {
            observerList.Remove(observer);
        }
    } // Detach //

    protected void Notify()
    {
        // The count is read once before the loop, so detaching an observer from inside Update
        // shifts later entries down by one index.
        int totalNumberOfElements = observerList.Count();
        for (int elementIndex = 0; elementIndex < totalNumberOfElements; elementIndex++)
        {
            ObserverInterface observer = observerList.ElementAt(elementIndex);
            if (observer != null)
            {
                observer.Update(this);
            }
        }
    } // Notify //

    
} // ObservationSubject class //
