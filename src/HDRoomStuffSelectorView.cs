/*
 * Turns a button in the room into the selector for one piece of stuff. Once the owning stuff view
 * registers itself, a click plays the click sound and switches the room root to price-list mode
 * for that stuff. Meanwhile the selector bobs up and down in an endless loop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public sealed class HDRoomStuffSelectorView : MonoBehaviour
{
    HDRoomStuffView stuffView;

    public void Initialize(HDRoomStuffView roomStuffView)
    {
        stuffView = roomStuffView;
    }

    void Awake()
    {
        var buttonComponent = GetComponent<Button>();
        if (buttonComponent != null)
        {
            buttonComponent.onClick.AddListener(OnClicked);
        }
    }

    void Start()
    {
        // Random.Range with ints excludes the upper bound, so the delay is 0.00 to 0.99 seconds;
        // Invoke finds the method by name, so renaming PlayFlyAnimation stops the animation.
        float randomSecondsToStartFlying = UnityEngine.Random.Range(0, 100);
        randomSecondsToStartFlying /= 100;
        Invoke("PlayFlyAnimation", randomSecondsToStartFlying);
    }

    private void PlayFlyAnimation()
    {
        transform.DOPunchPosition(Vector3.up * 8, 2.2f, 1, 1f, false).SetEase(Ease.InSine).SetLoops(-1).Play();
    }

    private void OnClicked()
    {
        if (stuffView != null)
        {
            HDRoomRoot.instance.PlayClickSFX();
            HDRoomRoot.instance.SetMode(Mode.PRICE_LIST, stuffView);
        }
    }

    public void SetActive(bool value = true)
    {
        if (gameObject != null)
        {
            gameObject.SetActive(value);
        }
    }

    public bool GetActive()
    {
        return gameObject != null ? gameObject.activeSelf : false;
    }
}
