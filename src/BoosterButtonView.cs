/*
 * Drives a pre-level booster toggle button that observes the player booster asset and the
 * purchase-congratulations command, reacting only to notifications whose booster type matches its
 * own. Amount changes refresh the count badge and the add badge. A click turns the booster off,
 * turns it on when stock remains, or opens the pre-booster shop for this type when the amount is
 * zero or below. Each change of the toggle made here is paired with a PreLevelBoosterEnableCommand
 * call, so the toggle and the command stay in step. Lock greys the button out, and after that
 * amount updates are ignored.
 */
using DG.Tweening;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake fetches the Toggle with GetComponent, so the attribute guarantees it is present.
/// </summary>
[RequireComponent(typeof(Toggle))]
public abstract class BoosterButtonView : View, ObserverInterface
{
    [Inject]
    public PreLevelBoosterEnableCommand preLevelBoosterEnableCommand{get;set;}

    [Inject]
    public PopupCommand popupCommand{get;set;}

    [Inject]
    public PlayerBoosterAsset playerBoosterAsset{get;set;}
    
    [Inject]
    public PopupBoosterPurchaseCongratsCommand popupBoosterPurchaseCongratsCommand{get;set;}

    /// <summary>
    /// Set only by the constructor and compared against the booster type of every notification, so
    /// one view tracks exactly one booster.
    /// </summary>
    private BoosterType boosterType;

    [SerializeField]
    GameObject gameObjectAmount;

    [SerializeField]
    TextMeshProUGUI textAmount;

    [SerializeField]
    GameObject gameObjectAdd;

    [SerializeField]
    SFX sfx;

    [SerializeField]
    private Material mGrey;

    private Toggle toggle;

    /// <summary>
    /// Stays 0 until the first matching notification arrives, so a click before then opens the
    /// shop.
    /// </summary>
    private int amount;

    private bool isLocked;

    public BoosterButtonView(BoosterType boosterType)
    {
        this.boosterType = boosterType;
    }

    protected override void Awake()
    {
        base.Awake();

        toggle = GetComponent<Toggle>();

        // Attach here is paired with Detach in OnDestroy so the subjects stop calling into a
        // destroyed view.
        playerBoosterAsset.Attach(this);
        popupBoosterPurchaseCongratsCommand.Attach(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        playerBoosterAsset.Detach(this);
        popupBoosterPurchaseCongratsCommand.Detach(this);
    }

    private void UpdateAmount(int newAmount)
    {
        if(isLocked)
            return;

        amount = newAmount;

        this.textAmount.text = amount.ToString();
        // The count shows only when there is stock and the booster is not already selected; for
        // example, amount 3 with the toggle on hides the count, and amount 0 shows the add badge
        // instead.
        this.gameObjectAmount.SetActive(amount > 0 && !toggle.isOn);
        this.gameObjectAdd.SetActive(amount <= 0);
    }

    public void OnClick()
    {
        if (toggle.isOn)
        {
            toggle.isOn = false;
            preLevelBoosterEnableCommand.Execute(boosterType, false);
        }
        else if (amount > 0)
        {
            toggle.isOn = true;
            preLevelBoosterEnableCommand.Execute(boosterType, true);
        }
        else
        {
            // The shop reads the booster type from this static field, so it must be set before the
            // popup opens.
            NewBoosterShopView.boosterType = boosterType;
            popupCommand.Open(PopupType.PRE_BOOSTER_SHOP, null);
        }

        if (sfx)
        {
            sfx.PlaySound();
        }
    }

    public void OnToggle()
    {
        if (amount > 0)
        {
            // With no stock the count badge stays hidden whatever the toggle state, leaving the
            // add badge visible.
            this.gameObjectAmount.SetActive(!toggle.isOn);
        }
    }

    public void Lock()
    {
        this.gameObjectAmount.SetActive(false);
        this.gameObjectAdd.SetActive(false);
        toggle.enabled = false;

        // GetComponentsInChildren also returns an Image on this object itself, so the whole button
        // turns grey and stops taking raycasts.
        Image[] images = this.transform.GetComponentsInChildren<Image>();
        foreach(Image image in images)
        {
            image.material = this.mGrey;
            image.raycastTarget = false;
        }

        // Set last; from now on UpdateAmount returns early, so later amount changes cannot re-show
        // the badges hidden above.
        this.isLocked = true;
    }

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        if(theChangedSubject == playerBoosterAsset && playerBoosterAsset.GetBoosterType() == this.boosterType)
        {
            UpdateAmount(playerBoosterAsset.GetAmount());
        }
        else if(theChangedSubject == popupBoosterPurchaseCongratsCommand && popupBoosterPurchaseCongratsCommand.GetBoosterType() == this.boosterType)
        {
            // A completed purchase of this booster type selects it straight away, without another
            // click.
            toggle.isOn = true;
            preLevelBoosterEnableCommand.Execute(boosterType, true);
        }
    }
}
