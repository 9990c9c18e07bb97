/*
 * Base class for commands that need coroutines. After injection it finds the HDRoomRoot component
 * on the context view and runs coroutines on it.
 */
using System.Collections;
using strange.extensions.context.api;
using UnityEngine;

public abstract class RoomCoroutineAbstract
{
    private HDRoomRoot root;
    
    [Inject(ContextKeys.CONTEXT_VIEW)]
    public GameObject contextView { get; set; }
    
    [PostConstruct]
    public virtual void OnPostConstruct()
    {
        // This needs contextView, so it runs in the PostConstruct step once injection is done.
        root = contextView.GetComponent<HDRoomRoot>();
    }
    
    protected Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine crt = null;
        // If the context view had no HDRoomRoot, the routine is not started and null is returned.
        if (root != null)
        {
            crt = root.StartCoroutine(routine);
        }
        return crt;
    }

    protected void StopCoroutine(IEnumerator routine)
    {
        // Does nothing when the root or the routine is null.
        if (root != null && routine != null)
        {
            root.StopCoroutine(routine);
        }
    }
}
