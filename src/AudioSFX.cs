/*
 * Wraps one sound-effect AudioSource: it plays its clip on request and, every frame, sets its mute
 * to a static flag shared by all instances and stored under PlayerPrefs key "AudioSFX".
 */
using UnityEngine;

public class AudioSFX : MonoBehaviour
{
    public static bool muted;

    AudioSource audioSource;
    [SerializeField]
    SFX.Type type;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        // The button-click instance renames its GameObject to the exact name that Find looks up.
        if (type == SFX.Type.BUTTON_CLICKED)
            gameObject.name = "Button Clicked SFX";

        // Every instance reloads the same shared flag; a stored 1, the default, means unmuted.
        muted = (PlayerPrefs.GetInt("AudioSFX", 1) == 1) ? false : true;
    }

    public static AudioSFX Find(SFX.Type type)
    {
        AudioSFX sfx=null;

        if (type == SFX.Type.BUTTON_CLICKED)
        {
            GameObject go = GameObject.Find("Button Clicked SFX");
            if (go)
            {
                sfx = go.GetComponent<AudioSFX>();
            }
        }
        return sfx;
    }

    public void PlaySound()
    {
        audioSource.PlayOneShot(audioSource.clip);
    }

    /// <summary>
    /// Calling with no argument mutes. The stored value is the inverse of the flag: 0 for muted, 1
    /// for unmuted.
    /// </summary>
    public static void SetMuted(bool value = true)
    {
        AudioSFX.muted = value;
        PlayerPrefs.SetInt("AudioSFX", (value == true) ? 0 : 1);
    }

    void Update()
    {
        audioSource.mute = muted;
    }
}
