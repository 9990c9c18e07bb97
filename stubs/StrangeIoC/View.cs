// Small working replacement for StrangeIoC (strange.extensions.mediation): View, a MonoBehaviour that joins its context and is injected in its base Awake.
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;

namespace strange.extensions.mediation.api
{
	public interface IView { }
}

namespace strange.extensions.mediation.impl
{
	using strange.extensions.mediation.api;

	public class View : MonoBehaviour, IView
	{
		public enum BubbleType { Add, Remove, Enable, Disable }

		public bool registeredWithContext { get; set; }
		public virtual bool autoRegisterWithContext => true;

		protected virtual void Awake()
		{
			if (autoRegisterWithContext && !registeredWithContext) bubbleToContext(this, BubbleType.Add, false);
		}

		protected virtual void Start()
		{
			if (autoRegisterWithContext && !registeredWithContext) bubbleToContext(this, BubbleType.Add, true);
		}

		// The game maps no mediators, so a view that is disabled or destroyed has nothing to tell its context.
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		// Only Add is bubbled: the view joins the context of the nearest ContextView above it (its context set),
		// else Context.ForLooseView.
		protected virtual void bubbleToContext(MonoBehaviour view, BubbleType type, bool finalTry)
		{
			IContext context = null;
			for (Transform t = view.transform; t != null && context == null; t = t.parent)
			{
				var cv = t.GetComponent<ContextView>();
				if (cv != null && cv.context != null) context = cv.context;
			}
			context = context ?? Context.ForLooseView(view);
			if (context == null)
			{
				if (finalTry) Debug.LogWarning("View " + view.name + " found no context to join.");
				return;
			}
			registeredWithContext = true;
			context.AddView(view);
		}
	}
}
