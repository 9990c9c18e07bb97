// Small working replacement for StrangeIoC (strange.extensions.context): contexts, the first context, cross-context sharing, ContextView.
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;

namespace strange.extensions.context.api
{
	public interface IContext
	{
		void AddView(object view);
		void RemoveView(object view);
		void EnableView(object view);
		void DisableView(object view);
	}

	public interface ICrossContextCapable
	{
		void AssignCrossContext(ICrossContextCapable childContext);
	}
}

namespace strange.extensions.context.impl
{
	public class Context : IContext
	{
		// The context that later contexts join. A context whose view is gone (its scene was
		// replaced) no longer counts: the next context made becomes the first one.
		public static IContext firstContext;

		static readonly List<Context> liveContexts = new List<Context>();
		// One cross-context binder shared by all contexts; a fresh one only when there is no first context
		// at all (the game starts, or a test has set Context.firstContext = null).
		internal static InjectionBinder crossContextBinder = new InjectionBinder();

		protected bool autoStartup;
		readonly object view;
		bool removed;

		public object contextView { get; set; }

		public Context(object view) : this(view, ContextStartupFlags.AUTOMATIC) { }
		public Context(object view, ContextStartupFlags flags)
		{
			if (firstContext == null) crossContextBinder = new InjectionBinder();
			if (!IsLive(firstContext)) firstContext = this;
			liveContexts.Add(this);
			this.view = view;
			SetContextView(view);
			if (view is IContextView cv) cv.context = this;
			addCoreComponents();
			autoStartup = (flags & ContextStartupFlags.MANUAL_LAUNCH) == 0;
			if ((flags & ContextStartupFlags.MANUAL_MAPPING) == 0) Start();
		}

		public virtual IContext SetContextView(object view) { contextView = view; return this; }

		protected virtual void addCoreComponents() { }
		protected virtual void mapBindings() { }
		protected virtual void postBindings() { }

		public virtual IContext Start()
		{
			mapBindings();
			postBindings();
			if (view is MonoBehaviour) AddView(view);  // the ContextView's own [Inject] properties are set before its constructor call returns
			if (autoStartup) Launch();
			return this;
		}

		public virtual void Launch() { }

		public virtual void OnRemove()
		{
			removed = true;
			liveContexts.Remove(this);
		}

		public virtual void AddView(object view) { }
		// The game maps no mediators: a view leaving, enabled or disabled changes nothing.
		public virtual void RemoveView(object view) { }
		public virtual void EnableView(object view) { }
		public virtual void DisableView(object view) { }

		bool live => !removed && (contextView is UnityEngine.Object o ? o != null : contextView != null);

		static bool IsLive(IContext c) => c is Context x ? x.live : c != null;

		// The context a view outside any ContextView joins: a live context of the view's own scene
		// (a scene loaded on top of another one has its own context), else the first context, else the newest live one.
		internal static IContext ForLooseView(Component view)
		{
			for (int i = liveContexts.Count - 1; i >= 0; i--)
				if (liveContexts[i].live && liveContexts[i].contextView is GameObject go && go.scene == view.gameObject.scene)
					return liveContexts[i];
			if (IsLive(firstContext)) return firstContext;
			for (int i = liveContexts.Count - 1; i >= 0; i--)
				if (liveContexts[i].live) return liveContexts[i];
			return null;
		}
	}

	public class CrossContext : Context, ICrossContextCapable
	{
		public CrossContext(object view) : base(view) { }
		public CrossContext(object view, ContextStartupFlags flags) : base(view, flags) { }

		public IInjectionBinder injectionBinder { get; set; }

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			if (injectionBinder == null) injectionBinder = new InjectionBinder { crossContextBinder = crossContextBinder };
		}

		// Every context already shares the one cross-context binder, so joining needs nothing more.
		public virtual void AssignCrossContext(ICrossContextCapable childContext) { }
	}

	public class MVCSContext : CrossContext
	{
		public MVCSContext(MonoBehaviour view) : base(view) { }
		public MVCSContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags) { }

		public override IContext SetContextView(object view)
		{
			contextView = view is MonoBehaviour mb ? mb.gameObject : view;
			return this;
		}

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder);
			injectionBinder.Bind<GameObject>().ToValue(contextView).ToName(ContextKeys.CONTEXT_VIEW);
			injectionBinder.Bind<ICommandBinder>().To<CommandBinder>().ToSingleton();
		}

		// A view joining this context gets its [Inject] properties and [PostConstruct] methods.
		public override void AddView(object view) { injectionBinder.injector.Inject(view); }
	}

	public class ContextView : View, IContextView
	{
		public IContext context { get; set; }

		public override bool autoRegisterWithContext => false;

		protected override void OnDestroy()
		{
			(context as Context)?.OnRemove();
		}
	}
}
