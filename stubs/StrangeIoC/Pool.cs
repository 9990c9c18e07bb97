// Small working replacement for StrangeIoC (strange.extensions.pool, strange.framework.api.IInstanceProvider): pools that reuse instances and grow through an instance provider.
using System;
using System.Collections.Generic;
using strange.extensions.pool.api;
using strange.framework.api;

namespace strange.framework.api
{
	public interface IInstanceProvider
	{
		object GetInstance(Type key);
	}
}

namespace strange.extensions.pool.api
{
	public enum PoolInflationType { INCREMENT, DOUBLE }

	public interface IManagedList
	{
		IManagedList Add(object value);
	}

	public interface IPool : IManagedList
	{
		IInstanceProvider instanceProvider { get; set; }
		PoolInflationType inflationType { get; set; }
		object GetInstance();
		void ReturnInstance(object value);
		void Clean();
	}

	public interface IPool<T> : IPool
	{
		new T GetInstance();
	}
}

namespace strange.extensions.pool.impl
{
	// Hands out free instances first; when none is free it asks the instance provider for more
	// (one, or as many as it already holds with DOUBLE).
	public class Pool : IPool
	{
		private readonly Queue<object> free = new Queue<object>();
		private readonly HashSet<object> freeSet = new HashSet<object>();

		public Type poolType { get; set; }
		public IInstanceProvider instanceProvider { get; set; }
		public PoolInflationType inflationType { get; set; } = PoolInflationType.DOUBLE;
		public int size { get; private set; }

		// An object is added as a free instance; an int (in a pool not of ints) adds that many new instances from the provider.
		public virtual IManagedList Add(object value)
		{
			if (value is int count && poolType != typeof(int)) Grow(count);
			else if (value != null)
			{
				size++;
				Put(value);
			}
			return this;
		}

		public virtual object GetInstance()
		{
			if (free.Count == 0)
			{
				Grow(inflationType == PoolInflationType.DOUBLE && size > 0 ? size : 1);
				if (free.Count == 0) return null;
			}
			var instance = free.Dequeue();
			freeSet.Remove(instance);
			if (instance is UnityEngine.Object uo && uo == null) { size--; return GetInstance(); }  // destroyed with its scene
			return instance;
		}

		public virtual void ReturnInstance(object value)
		{
			if (value != null && !freeSet.Contains(value)) Put(value);
		}

		public virtual void Clean()
		{
			free.Clear();
			freeSet.Clear();
			size = 0;
		}

		// Up to n new instances from the provider, each added as free.
		private void Grow(int n)
		{
			for (int i = 0; i < n; i++)
			{
				var o = instanceProvider?.GetInstance(poolType ?? typeof(object));
				if (o == null || (o is UnityEngine.Object uo && uo == null)) return;
				size++;
				Put(o);
			}
		}

		private void Put(object o)
		{
			free.Enqueue(o);
			freeSet.Add(o);
		}
	}

	public class Pool<T> : Pool, IPool<T>
	{
		public Pool() { poolType = typeof(T); }
		public new T GetInstance() => (T)base.GetInstance();
	}

	public class QueuePool<T> : Pool<T>
	{
	}
}
