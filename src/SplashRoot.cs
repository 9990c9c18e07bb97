/*
 * Scene root that creates the splash dependency context on Awake.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;

public class SplashRoot : ContextView
{
    private void Awake() {
        context = new SplashContext(this);
    }
}
