/*
 * Particle effect wrapper that reports when its particle system has run out: Update waits until
 * the system reports playing, then invokes the registered callback once the system is no longer
 * alive.
 */
using System;
using UnityEngine;

public sealed class ElementDestroyView : MonoBehaviour
{
    private ParticleSystem ps;
    private bool playingIsStarted;
    private Action onComplete;

    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public void Play()
    {
        ps?.Play();
    }

    public void OnComplete(Action action)
    {
        onComplete = action;
    }

    private void Update()
    {
        if (ps != null)
        {
            // Waiting for isPlaying first keeps the callback from firing before playback has
            // begun.
            if (playingIsStarted)
            {
                if (ps.IsAlive() == false)
                {
                    playingIsStarted = false;
                    onComplete?.Invoke();
                }
            }
            else
            {
                if (ps.isPlaying)
                    playingIsStarted = true;
            }
        }
    }
}
