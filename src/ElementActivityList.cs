/*
 * Tracks groups of elements busy with an activity, reusing ElementActivity objects from a queue
 * pool. Create takes a pooled or new activity and routes its completion to the injected
 * grid-complete command. An activity's Add flags elements as busy, and Remove clears the flag and
 * fires the completion once the group empties. Complete removes an element inside a coroutine and
 * returns emptied activities to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public sealed class ElementActivityList : MatchGameCommand
{
	[Inject] public GridCompleteCommand gridCompleteCommand { get; set; }

	private Queue<ElementActivity> activityPool = new Queue<ElementActivity>();
	private HashSet<ElementActivity> activitiesInUse = new HashSet<ElementActivity>();

	public ElementActivityList()
	{
		for(var i = 0; i < 5; ++i)
		{
			var activity = new ElementActivity(this);
			activityPool.Enqueue(activity);
		}
	}

	public ElementActivity Create(string activityName = null)
	{
		ElementActivity activity = activityPool.Count > 0 ? activityPool.Dequeue() : new ElementActivity(this);
		activity.SetName(activityName);
		activity.OnComplete(_ => OnActivityComplete());
		activitiesInUse.Add(activity);
		return activity;
	}

	public void CollectEmpty(ElementActivity activity)
	{
		// Only an empty activity still in the in-use set goes back, so a second call for the same
		// activity does nothing and it is never queued twice.
		if(activity != null && activity.IsEmpty() && activitiesInUse.Contains(activity) && activitiesInUse.Remove(activity))
		{
			activityPool.Enqueue(activity);
		}
	}

	public void Complete(IElement element)
	{
		StartCoroutine(CoroutineComplete(element));
	}

	private IEnumerator CoroutineComplete(IElement element)
	{
		var removed = false;
		// The first activity holding the element ends the loop; if removing it emptied that
		// activity, Remove has already fired the completion and CollectEmpty pools the activity.
		for(var i = 0; i < activitiesInUse.Count(); i++)
		{
			var activity = activitiesInUse.ElementAt(i);
			if(activity != null && activity.Remove(element))
			{
				removed = true;
				if(activity.IsEmpty())
				{
					CollectEmpty(activity);
					break;
				}
				break;
			}
		}

		// An element that no activity held still triggers the grid-complete command, unless it is
		// a spawn element.
		if(!removed && !(element is ElementSpawn)) OnActivityComplete();
		yield return null;
	}

	private void OnActivityComplete()
	{
		gridCompleteCommand.Execute();
	}

	public int GetActivityCount()
	{
		return activitiesInUse.Count();
	}

	public void DebugLogContent()
	{
	}

	public void AssertNoActivity(IElement element)
	{
	}
}
public sealed class ElementActivity
{
	private ElementActivityList activityList;
	private string name;
	private Action<ElementActivity> onComplete;
	private ElementList elementList = new ElementList(10);

	public ElementActivity(ElementActivityList parent)
	{
		activityList = parent;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public string GetName()
	{
		return name;
	}

	public void Reset()
	{
		onComplete = null;
		elementList.Clear();
	}

	public void DebugLogContent()
	{
	}

	/// <summary>
	/// An element joins only if it is not null, not already here and not flagged busy by any
	/// activity; joining sets that flag.
	/// </summary>
	public void Add(IElement element)
	{
		if(element != null && !Contains(element) && !element.HasActivity())
		{
			elementList.Add(element);
			element.SetActivity(true);
		}
	}

	public bool IsEmpty()
	{
		return elementList.Count() == 0;
	}

	/// <summary>
	/// Returns true only if the element was here; in a group of two, the second removal empties the
	/// group and runs the completion with this activity.
	/// </summary>
	public bool Remove(IElement element)
	{
		var removed = element != null && elementList.Remove(element);
		if (removed)
		{
			element.SetActivity(false);
			if(onComplete != null && IsEmpty())
				onComplete(this);
		}
		return removed;
	}

	public bool Contains(IElement element)
	{
		return element != null && elementList.Contains(element);
	}

	public void OnComplete(Action<ElementActivity> action)
	{
		onComplete = action;
	}
}
