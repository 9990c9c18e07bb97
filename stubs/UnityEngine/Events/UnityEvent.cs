// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// Persistent listeners are the ones a scene wires in the inspector; the scenes are not here.
		public int GetPersistentEventCount() { return 0; }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		private readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		public void Invoke()
		{
			foreach (var call in calls.ToArray()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in calls.ToArray()) call(arg0);
		}
	}
}
