/*
 * Defines the room-stuff tutorial on top of the shared room-and-map tutorial: the Step enum orders
 * the stages, bubble texts are added in the same order as the first five steps, and the current
 * step is kept in PlayerPrefs under its own key.
 */
using UnityEngine;

public sealed class HDRoomStuffTutorial : HDRoomAndMapTutorial
{
    private const string TUTORIAL_STEP = "Room-Tutorial-Step";

    public enum Step
    {
        SHOW_PRICE,
        BUY_STUFF,
        SELECT_STUFF_VARIANT,
        ACCEPT_STUFF_VARIANT,
        PLAY_LEVEL,
        COMPLETE
    }

    public const string TUTORIAL_STUFF = "Sofa";

    public HDRoomStuffTutorial() : base()
    {
        bubbleTexts.Add("Hi, I’m Kelly! I’ll help you design your first amazing room! Let's add a sofa first. Tap on the sofa marker to start!");
        bubbleTexts.Add("We'll need to buy a sofa with some coins! Tap on the sofa button to see the choices!");
        bubbleTexts.Add("Cool, here you can see and select design items. Pick a sofa to brighten up the room!");
        bubbleTexts.Add("Excellent! Now apply it to the room and see how it sits");
        bubbleTexts.Add("Great sofa choice! To unlock more design items we'll need more coins. Earn coins by matching design elements. Let's play!");
        delta = 20;
    }

    public void SetStep(HDRoomStuffTutorial.Step step)
    {
        base.SetStep((int)step);
    }

    public void PassStep(HDRoomStuffTutorial.Step step)
    {
        base.PassStep((int)step);
    }

    protected override bool IsComplete()
    {
        // Any step at or past COMPLETE counts as finished.
        return currentStep >= (int)Step.COMPLETE;
    }

    protected override int UpdatePlayerPrefsStep(int? value = null)
    {
        // The base result is always replaced: with a value it is stored and returned, and without
        // one the stored step is read, defaulting to SHOW_PRICE when none is saved.
        var result = base.UpdatePlayerPrefsStep(value);
        if (value.HasValue)
        {
            result = value.Value;
            PlayerPrefs.SetInt(TUTORIAL_STEP, result);
        }
        else
        {
            result = PlayerPrefs.GetInt(TUTORIAL_STEP, (int)Step.SHOW_PRICE);
        }

        return result;
    }

    /// <summary>
    /// Writes SHOW_PRICE so the next read starts the tutorial from its first step.
    /// </summary>
    public static void Reset()
    {
        PlayerPrefs.SetInt(TUTORIAL_STEP, (int)Step.SHOW_PRICE);
    }
}
