// Small working replacement for StrangeIoC (strange.extensions.mediation): View, a MonoBehaviour that joins its context and is injected in its base Awake.
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;

namespace strange.extensions.mediation.api
{
	public interface IView
	{
		bool requiresContext { get; set; }
		bool registeredWithContext { get; set; }
		bool autoRegisterWithContext { get; }
	}
}

namespace strange.extensions.mediation.impl
{
	using strange.extensions.mediation.api;

	public class View : MonoBehaviour, IView
	{
		public enum BubbleType { Add, Remove, Enable, Disable }

		private IContext joinedContext;

		public bool requiresContext { get; set; } = true;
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

		protected virtual void OnEnable()
		{
			if (registeredWithContext) bubbleToContext(this, BubbleType.Enable, false);
		}

		protected virtual void OnDisable()
		{
			if (registeredWithContext) bubbleToContext(this, BubbleType.Disable, false);
		}

		protected virtual void OnDestroy()
		{
			if (registeredWithContext) bubbleToContext(this, BubbleType.Remove, false);
		}

		/// Add: the context of the nearest ContextView above the view (its context set), else
		/// Context.ForLooseView. The other kinds go to the context the view joined.
		protected virtual void bubbleToContext(MonoBehaviour view, BubbleType type, bool finalTry)
		{
			IContext context = joinedContext;
			if (type == BubbleType.Add)
			{
				context = null;
				for (Transform t = view.transform; t != null && context == null; t = t.parent)
				{
					var cv = t.GetComponent<ContextView>();
					if (cv != null && cv.context != null) context = cv.context;
				}
				context = context ?? Context.ForLooseView(view);
			}
			if (context == null)
			{
				if (type == BubbleType.Add && finalTry && requiresContext)
					Debug.LogWarning("View " + view.name + " found no context to join.");
				return;
			}
			switch (type)
			{
				case BubbleType.Add:
					joinedContext = context;
					registeredWithContext = true;
					context.AddView(view);
					break;
				case BubbleType.Remove: context.RemoveView(view); break;
				case BubbleType.Enable: context.EnableView(view); break;
				case BubbleType.Disable: context.DisableView(view); break;
			}
		}
	}
}
