/*
 * Caches one GameObject pool per destruction effect prototype, keyed by the prototype's hash code.
 * Each new pool makes instances by cloning the prototype under the given parent and grows one
 * instance at a time; Clean releases each provider's references, cleans each pool and empties the
 * map.
 */
using strange.extensions.pool.api;
using strange.extensions.pool.impl;
using System.Collections.Generic;
using UnityEngine;

public sealed class ElementDestroyViewPoolStore
{
    private Dictionary<int, IPool<GameObject>> poolMap;

    public ElementDestroyViewPoolStore()
    {
        poolMap = new Dictionary<int, IPool<GameObject>>(8);
    }

    public IPool<GameObject> GetPool(ElementDestroyView prototype, Transform parent, int capacity = 0)
    {
        IPool<GameObject> pool = null;

        if (prototype != null)
        {
            // Later calls with the same prototype return the cached pool, and the parent and
            // capacity passed then are ignored.
            var key = prototype.GetHashCode();
            poolMap.TryGetValue(key, out pool);

            if (pool == null && prototype.gameObject != null)
            {
                pool = new QueuePool<GameObject>();
                var poolProvider = new ElementDestroyViewInstanceProvider(prototype.gameObject, parent);
                pool.instanceProvider = poolProvider;
                pool.inflationType = PoolInflationType.INCREMENT;

                // Capacity is used only when the pool is first created; 0 or less prefills
                // nothing.
                if (capacity > 0)
                    pool.Add(capacity);

                poolMap[key] = pool;
            }
        }

        // Null when the prototype is null.
        return pool;
    }

    public void Clean()
    {
        foreach (var pair in poolMap)
        {
            var pool = pair.Value;
            
            if (pool != null)
            {
                var poolProvider = pool.instanceProvider as ElementDestroyViewInstanceProvider;
                poolProvider?.Clean();
                pool.Clean();
            }
        }
        
        poolMap.Clear();
    }
}

class ElementDestroyViewInstanceProvider : strange.framework.api.IInstanceProvider
{
    private GameObject prototype;
    private Transform parent;

    public ElementDestroyViewInstanceProvider(GameObject prototype, Transform parent)
    {
        this.prototype = prototype;
        this.parent = parent;
    }

    public T GetInstance<T>()
    {
        return (T) GetInstance(typeof(T));
    }

    public object GetInstance(System.Type key)
    {
        GameObject instance = null;

        if (prototype != null)
        {
            // The requested type is ignored: a GameObject clone is returned, or null after Clean.
            instance = Object.Instantiate(prototype, parent);
        }

        return instance;
    }

    public void Clean()
    {
        prototype = null;
        parent = null;
    }
}
