// Small working replacement for StrangeIoC (strange.extensions.injector): bindings, named and cross-context lookups, property and [PostConstruct] injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace strange.extensions.injector.api
{
	public enum InjectionBindingScope { SINGLE_CONTEXT }

	public interface IInjectionBinding
	{
		object value { get; }
		IInjectionBinding To<T>();
		IInjectionBinding ToName(object name);
		IInjectionBinding ToValue(object o);
		IInjectionBinding ToSingleton();
		IInjectionBinding CrossContext();
	}

	public interface IInjector
	{
		object Inject(object target);
	}

	public interface IInjectionBinder
	{
		IInjector injector { get; }
		IInjectionBinding Bind<T>();
		void Unbind<T>(object name = null);
		IInjectionBinding GetBinding(Type key, object name = null);
		T GetInstance<T>();
		T GetInstance<T>(object name);
	}
}

namespace strange.extensions.injector.impl
{
	using strange.extensions.injector.api;

	public class InjectionException : Exception
	{
		public InjectionException(string message, Exception inner = null) : base(message, inner) { }
	}

	public class InjectionBinding : IInjectionBinding
	{
		internal enum Kind { DEFAULT, SINGLETON, VALUE }
		internal readonly Type key;
		internal object name;
		internal Kind kind;
		internal object instance;     // singleton instance, or the injected state of a value
		internal bool injected;
		internal InjectionBinder owner;

		internal InjectionBinding(InjectionBinder owner, Type key) { this.owner = owner; this.key = key; value = key; }

		public object value { get; private set; }

		public IInjectionBinding To<T>()
		{
			value = typeof(T);
			return this;
		}
		public IInjectionBinding ToValue(object o)
		{
			value = o; instance = o; injected = false; kind = Kind.VALUE;
			return this;
		}
		public IInjectionBinding ToSingleton()
		{
			if (kind != Kind.VALUE) kind = Kind.SINGLETON;
			return this;
		}
		public IInjectionBinding ToName(object name)
		{
			owner.Remove(this);
			this.name = name;
			owner.Register(this);
			return this;
		}
		public IInjectionBinding CrossContext()
		{
			var cross = owner.crossContextBinder;
			if (cross == null) return this;
			owner.Remove(this);
			owner = cross;
			cross.Register(this);
			return this;
		}
	}

	// Binder of one context; unresolved keys fall through to the cross-context binder.
	public class InjectionBinder : IInjectionBinder, IInjector
	{
		readonly struct Key : IEquatable<Key>
		{
			readonly Type type; readonly object name;
			public Key(Type type, object name) { this.type = type; this.name = name; }
			public bool Equals(Key o) => type == o.type && Equals(name, o.name);
			public override bool Equals(object o) => o is Key k && Equals(k);
			public override int GetHashCode() => type.GetHashCode() * 31 + (name?.GetHashCode() ?? 0);
		}

		readonly Dictionary<Key, InjectionBinding> bindings = new Dictionary<Key, InjectionBinding>();
		internal InjectionBinder crossContextBinder;

		public IInjector injector => this;

		public IInjectionBinding Bind<T>()
		{
			var binding = new InjectionBinding(this, typeof(T));
			Register(binding);
			return binding;
		}

		internal void Register(InjectionBinding b)
		{
			var k = new Key(b.key, b.name);
			// Binding the same singleton again (another context repeating a cross-context binding)
			// keeps the instance already made, so every context goes on sharing it.
			if (bindings.TryGetValue(k, out var old) && old != b && old.kind == InjectionBinding.Kind.SINGLETON
				&& old.instance != null && Equals(old.value, b.value))
				b.instance = old.instance;
			bindings[k] = b;
		}

		internal void Remove(InjectionBinding b)
		{
			var k = new Key(b.key, b.name);
			if (bindings.TryGetValue(k, out var cur) && cur == b) bindings.Remove(k);
		}

		public void Unbind<T>(object name = null) => bindings.Remove(new Key(typeof(T), name));

		public IInjectionBinding GetBinding(Type key, object name = null)
		{
			if (bindings.TryGetValue(new Key(key, name), out var b)) return b;
			return crossContextBinder?.GetBinding(key, name);
		}

		public T GetInstance<T>() => (T)GetInstance(typeof(T), null);
		public T GetInstance<T>(object name) => (T)GetInstance(typeof(T), name);
		object GetInstance(Type key, object name)
		{
			var b = GetBinding(key, name) as InjectionBinding;
			if (b == null)
			{
				// A key with no binding that names a concrete class gets a new instance, injected,
				// in this stub; StrangeIoC's binder throws an InjectionException for a key it has
				// no binding for.
				if (name == null && !key.IsAbstract && !key.IsInterface && !key.IsValueType)
					return Inject(Create(key));
				throw new InjectionException("No binding for " + key.FullName + (name == null ? "" : " named " + Describe(name)) + ".");
			}
			switch (b.kind)
			{
				case InjectionBinding.Kind.VALUE:
					if (!b.injected) { b.injected = true; Inject(b.value); }
					return b.value;
				case InjectionBinding.Kind.SINGLETON:
					if (b.instance == null)
					{
						b.instance = Create(TypeOf(b));
						Inject(b.instance);  // stored first, so mutual dependencies resolve to this instance
					}
					return b.instance;
				default:
					return Inject(Create(TypeOf(b)));
			}
		}

		static string Describe(object name) => name.GetType().Name + "." + name;

		static Type TypeOf(InjectionBinding b) =>
			b.value as Type ?? throw new InjectionException("Binding for " + b.key.FullName + " holds no type.");

		static object Create(Type t)
		{
			if (t.IsAbstract || t.IsInterface)
				throw new InjectionException("Cannot instantiate " + t.FullName + ": it is abstract or an interface and has no binding to a concrete type.");
			// Only a parameterless constructor is used here, so a class whose constructors all
			// take arguments fails; StrangeIoC can call a constructor with parameters and inject
			// its arguments.
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException e) { throw new InjectionException("Cannot instantiate " + t.FullName + ": no parameterless constructor.", e); }
			catch (TargetInvocationException e) { throw new InjectionException("Constructor of " + t.FullName + " failed: " + e.InnerException?.Message, e.InnerException); }
		}

		// ---- injector ----

		sealed class Plan
		{
			public readonly List<(PropertyInfo prop, object name)> props = new List<(PropertyInfo, object)>();
			public readonly List<MethodInfo> postConstructs = new List<MethodInfo>();
		}
		static readonly Dictionary<Type, Plan> plans = new Dictionary<Type, Plan>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static Plan PlanFor(Type type)
		{
			if (plans.TryGetValue(type, out var plan)) return plan;
			plan = new Plan();
			var hierarchy = new List<Type>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType) hierarchy.Add(t);
			var seenProps = new HashSet<MethodInfo>();
			var seenMethods = new HashSet<MethodInfo>();
			var methods = new List<(int depth, int priority, MethodInfo m)>();
			// Most derived first, so an override's [Inject(name)] wins over its base declaration.
			foreach (var t in hierarchy)
			{
				foreach (var p in t.GetProperties(Declared))
				{
					var set = p.GetSetMethod(true);
					if (set == null || p.GetIndexParameters().Length > 0) continue;
					if (!seenProps.Add(set.GetBaseDefinition())) continue;
					if (Attribute.GetCustomAttribute(p, typeof(Inject), true) is Inject inj)
						plan.props.Add((p, inj.name));
				}
				foreach (var m in t.GetMethods(Declared))
				{
					if (!seenMethods.Add(m.GetBaseDefinition())) continue;
					if (Attribute.GetCustomAttribute(m, typeof(PostConstruct), true) is PostConstruct pc && m.GetParameters().Length == 0)
					{
						var baseDef = m.GetBaseDefinition();
						methods.Add((hierarchy.IndexOf(baseDef.DeclaringType), pc.priority, m));
					}
				}
			}
			// Base classes' PostConstruct methods run first, then by priority.
			plan.postConstructs.AddRange(methods.OrderByDescending(x => x.depth).ThenBy(x => x.priority).Select(x => x.m));
			plans[type] = plan;
			return plan;
		}

		// Each object is injected once, even when it is bound again by value under other names.
		static readonly ConditionalWeakTable<object, object> injectedObjects = new ConditionalWeakTable<object, object>();

		public object Inject(object target)
		{
			if (target == null || injectedObjects.TryGetValue(target, out _)) return target;
			injectedObjects.Add(target, injectedObjects);
			var plan = PlanFor(target.GetType());
			foreach (var (prop, name) in plan.props)
			{
				object v;
				try { v = GetInstance(prop.PropertyType, name); }
				catch (InjectionException e)
				{
					throw new InjectionException("Cannot inject " + target.GetType().Name + "." + prop.Name + ": " + e.Message, e);
				}
				prop.SetValue(target, v);
			}
			foreach (var m in plan.postConstructs)
			{
				try { m.Invoke(target, null); }
				catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			return target;
		}
	}
}
