/*
 * Plays one of three inspector-chosen sound effects. Start looks up the AudioSFX for the type and,
 * if the object has a Button, hooks PlaySound to its click. PlaySound does nothing when no
 * AudioSFX was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class SFX : MonoBehaviour {
    public enum Type {
        BUTTON_CLICKED,
        POPUP_IN,
        POPUP_OUT,
    }

    [SerializeField] private Type type;

    private Button button;
    private AudioSFX audioSFX;

    void Start() {
        audioSFX = AudioSFX.Find(type);
        button = GetComponent<Button>();
        if (button) {
            // viet ham them add listener
            button.onClick.AddListener(delegate { PlaySound(); });
        }
    }

    public void PlaySound() {
        if (audioSFX) {
            audioSFX.PlaySound();
        }
    }
}
