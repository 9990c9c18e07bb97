/*
 * Plays the shared popup-in and popup-out sound effects through a static map, filled in Start from
 * named child AudioSources.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    static Dictionary<SFX.Type, AudioSource> sfxMap;

    void Start()
    {   
        sfxMap = new Dictionary<SFX.Type, AudioSource>();
        sfxMap[SFX.Type.POPUP_IN] = transform.Find("Popup In SFX").GetComponent<AudioSource>();
        sfxMap[SFX.Type.POPUP_OUT] = transform.Find("Popup Out SFX").GetComponent<AudioSource>();
    }

    private void OnDestroy()
    {
        sfxMap = null;
    }

    public static void Play(SFX.Type type)
    {
        AudioSource audSource;
		// Play does nothing before Start, after OnDestroy, while AudioSFX is muted, or for a type
		// with no entry in the map.
		if (!AudioSFX.muted && (sfxMap != null)) {
			if (sfxMap.TryGetValue (type, out audSource)) {
				if (audSource != null) {
					audSource.Play ();
				}
			}
		}
    }
}
