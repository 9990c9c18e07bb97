/*
 * Keeps the background-music AudioSource's mute state in line with a static flag. Awake loads the
 * flag from PlayerPrefs key "AudioBGM", SetMuted writes it, and every frame applies it.
 */
using UnityEngine;

public class AudioBGM : MonoBehaviour
{
    AudioSource audioSource;
    public static bool muted=true;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // A stored 1, which is also the default, means unmuted, so a fresh install starts with
        // music on.
        muted = (PlayerPrefs.GetInt("AudioBGM", 1) == 1) ? false : true;
    }

    public static void SetMuted(bool b)
    {
        AudioBGM.muted = b;
        PlayerPrefs.SetInt("AudioBGM", (b == true) ? 0 : 1);
    }

    void Update()
    {
        if (muted)
        {
            audioSource.mute = true;
        }
        else {
            audioSource.mute = false;
        }

    }
}
