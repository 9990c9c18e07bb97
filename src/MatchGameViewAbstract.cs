/*
 * Base view that registers with the context found on the injected context-view GameObject instead
 * of searching up the hierarchy. It falls back to the base strange bubbling when it cannot find
 * that context.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.mediation.impl;
using UnityEngine;

public abstract class MatchGameViewAbstract : View
{
    [Inject(ContextKeys.CONTEXT_VIEW)]
    public GameObject contextViewGameObject { get; set; }
    
    protected override void bubbleToContext(MonoBehaviour view, BubbleType type, bool finalTry)
    {
        // Stays false, sending the call to the base search, when the GameObject is null, has no
        // ContextView, or the bubble type is not one of the four handled here.
        bool wasLookedFor = false;
        if (contextViewGameObject != null)
        {
            ContextView contextView = contextViewGameObject.GetComponent<ContextView>();
        
            if (contextView != null)
            {
                IContext context = contextView.context;
                wasLookedFor = true;
                switch (type)
                {
                    case View.BubbleType.Add:
                        context.AddView(view);
                        // Set only on the Add path; Remove does not clear it.
                        registeredWithContext = true;
                        break;
                    case View.BubbleType.Remove:
                        context.RemoveView(view);
                        break;
                    case View.BubbleType.Enable:
                        context.EnableView(view);
                        break;
                    case View.BubbleType.Disable:
                        context.DisableView(view);
                        break;
                    default:
                        wasLookedFor = false;
                        break;
                }
            }
        }

        if (!wasLookedFor)
            base.bubbleToContext(view, type, finalTry);
    }
}
