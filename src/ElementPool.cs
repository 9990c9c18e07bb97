/*
 * Element pools built on Strange's Pool. ElementPool calls onInstantiated on each IElement it
 * hands out, so every element taken out gets that reset, and ElementPool<T> sets the pool type to
 * T and casts the result. ElementInstanceProvider builds elements by asking the injection binder
 * for an IElement bound under its stored ElementType, whatever type is requested, and returns null
 * without a binder.
 */
using strange.extensions.pool.impl;
using strange.extensions.pool.api;
using strange.framework.api;
using strange.extensions.injector.api;
using System;

public class ElementPool<T> : ElementPool, IPool<T> where T : IElement
{
    public ElementPool()
    {
        poolType = typeof(T);
    }

    public new T GetInstance()
    {
        return (T)base.GetInstance();
    }
}

public class ElementPool : Pool
{
    public ElementPool() : base() {}

    public override object GetInstance()
    {
        var element = base.GetInstance();
        if (element is IElement)
            (element as IElement).onInstantiated();
        return element;
    }

    public override IManagedList Add(object value)
    {
        // An int, when a provider is present, is a count to prefill: Add(5) creates and stores
        // five elements.
        if (value is int && instanceProvider != null)
        {
            var count = (int)value;
            for(var i=0; i < count; ++i)
            {
                var element = instanceProvider.GetInstance(poolType);
                base.Add(element);
            }
        }
        else
        {
            base.Add(value);
        }
        return this;
    }
}

internal class ElementInstanceProvider : IInstanceProvider
{
    private IInjectionBinder injectionBinder;
    private ElementType elementType;

    public ElementInstanceProvider(ElementType elementType, IInjectionBinder injectionBinder)
    {
        this.elementType = elementType;
        this.injectionBinder = injectionBinder;
    }

    public T GetInstance<T>()
    {
        return (T)GetInstance(typeof(T));
    }

    public object GetInstance(Type key)
    {
        IElement element = null;
        if (injectionBinder != null)
        {
            element = injectionBinder.GetInstance<IElement>(elementType);
        }
        return element;
    }
}
