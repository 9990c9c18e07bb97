/*
 * Steel plate element view whose destruction is exactly the base element behaviour.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public sealed class HDElementSteelPlateView : ElementViewAbstract
{
    [SerializeField] private ParticleSystem psDestroy;

    public override void startDestroying()
    {
        base.startDestroying();
    }
}
