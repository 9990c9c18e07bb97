/*
 * Pool of stripe-effect GameObjects loaded from Resources. Create builds it with a provider that
 * instantiates the prefab under a parent. GetInstance hands out the StripeEffect component and
 * registers a completion callback that returns the object to the pool. Clean drops the provider's
 * prefab reference before clearing the pool.
 */
using strange.extensions.pool.api;
using strange.extensions.pool.impl;
using System;
using System.IO;
using strange.framework.api;
using UnityEngine;

public sealed class StripeEffectPool : QueuePool<GameObject> {

	public StripeEffect GetInstance() {
		// If the object has no StripeEffect, the method returns null and registers no return
		// callback.
		var effectObj = base.GetInstance();
		var effect = effectObj?.GetComponent<StripeEffect>();
        // The lambda captures this particular object, so completion returns the same instance that
        // was handed out.
        effect?.OnComplete(() => ReturnInstance(effectObj));

		return effect;
	}

    public static StripeEffectPool Create(Transform parent, int capacity)
    {
		StripeEffectPool pool = null;
        GameObject prefab = Resources.Load<GameObject>(Path.Combine("prefab", "stripe-effect"));

        // A missing prefab makes Create return null.
        if(prefab)
		{

            pool = new StripeEffectPool();

            var provider = new MyProvider(prefab, parent);
            pool.instanceProvider = provider;

            // INCREMENT lets the pool grow one instance at a time when it runs empty.
            pool.inflationType = PoolInflationType.INCREMENT;
            pool.Add(capacity);
		}

        return pool;
    }

    public override void Clean()
    {
        // Only the provider installed by Create is cleaned here.
        if(instanceProvider is MyProvider provider)
            provider.Clean();

        base.Clean();
    }

    private class MyProvider : IInstanceProvider
    {
        private GameObject prototype;
        private Transform parent;

        public MyProvider(GameObject prototype, Transform parent)
		{
            this.prototype = prototype;
            this.parent = parent;
		}


        public T GetInstance<T>()
        {
            // The type key is ignored: every request instantiates the prototype, and the cast only
            // succeeds for T of GameObject or a base type.
            return (T)GetInstance(typeof(T));
        }

        public object GetInstance(Type key)
        {
            GameObject go = null;

            // After Clean the prototype is null and requests return null.
            if(prototype != null)
                go = UnityEngine.Object.Instantiate(prototype, parent);

            return go;
        }

        public void Clean()
        {
            prototype = null;
            parent = null;

            // A prefab GameObject can't go through UnloadAsset; once unreferenced it goes here.
            Resources.UnloadUnusedAssets();
        }
    }
}
