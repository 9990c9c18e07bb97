/*
 * Hand booster button showing the player's count of one BoosterType through a Toggle. From Start
 * to OnDestroy it observes playerBoosterAsset and popupBoosterPurchaseCongratsCommand. An amount
 * change for its type refreshes the count and runs the sync command. A purchase congratulation for
 * its type turns the toggle on and selects the booster. When enabled, a click flips the selection,
 * turning it on only if the player owns at least one, and each such click executes the select
 * command.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public sealed class HandBoosterAssetView : MatchGameViewAbstract, ObserverInterface
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private Color DefaultColor;
    [SerializeField] private Color SelectionColor;
    [SerializeField] private GameObject gAmount;
    [SerializeField] private GameObject gAdd;
    [SerializeField] private SFX sfx;

    [Inject] public HandBoosterSelectCommand handBoosterSelectCommand { get; set; }
    [Inject] public PlayerBoosterAsset playerBoosterAsset { get; set; }
    [Inject] public HandBoosterSyncCommand handBoosterSyncCommand { get; set; }
    [Inject] public PopupBoosterPurchaseCongratsCommand popupBoosterPurchaseCongratsCommand { get; set; }
    public BoosterType BoosterType { get; private set; }

    private Toggle toggle;
    private int amount;

    public HandBoosterAssetView()
    {
        // Holds NONE until init assigns the real type.
        BoosterType = BoosterType.NONE;
    }

    protected override void Awake()
    {
        base.Awake();
        toggle = GetComponent<Toggle>();
    }

    protected override void Start()
    {
        base.Start();
        playerBoosterAsset.Attach(this);
        popupBoosterPurchaseCongratsCommand.Attach(this);
    }

    protected override void OnDestroy()
    {
        playerBoosterAsset.Detach(this);
        popupBoosterPurchaseCongratsCommand.Detach(this);
        base.OnDestroy();
    }

    internal void init(BoosterType theViewBooster, Sprite sprite, int boostersAmount, bool boosterEnabled)
    {
        BoosterType = theViewBooster;
        setImageSprite(sprite);
        setEnabled(boosterEnabled);
        // Resets the background to DefaultColor; UpdateAmount below also turns the toggle off.
        setSelected(false);

        UpdateAmount(boostersAmount);
    }

    internal void setText(string value)
    {
        text.text = value;
    }

    internal void setImageSprite(Sprite sprite)
    {
        (toggle.targetGraphic as Image).overrideSprite = sprite;
    }

    public void OnSelect()
    {
        // enabled is this component's flag, set through setEnabled; a disabled view ignores
        // clicks.
        if (enabled)
        {
            // Wenn bereits ausgewaehlt, dann deselektieren
            if (toggle.isOn)
            {
                toggle.isOn = false;
            }
            else if (amount > 0)
            {
                // With zero boosters, clicking an unselected button leaves the toggle off but
                // still runs the select command.
                toggle.isOn = true;
            }

            onViewClicked();

            if (sfx)
            {
                sfx.PlaySound();
            }
        }
    }

    public void OnToggle()
    {
        // While selected the amount badge is hidden; with zero boosters it stays as UpdateAmount
        // left it, with the add badge shown.
        if (amount > 0)
        {
            if (toggle.isOn)
            {
                gAmount.SetActive(false);
            }
            else
            {
                gAmount.SetActive(true);
            }
        }
    }

    public void UpdateAmount(int amount)
    {
        this.amount = amount;

        // Zero swaps the amount badge for the add badge; any other value shows the amount. The
        // text is set in both cases.
        if (amount == 0)
        {
            gAdd.SetActive(true);
            gAmount.SetActive(false);
        }
        else
        {
            gAdd.SetActive(false);
            gAmount.SetActive(true);
        }


        setText(amount.ToString());
        // Any amount update deselects the toggle.
        toggle.isOn = false;
    }

    public void setEnabled(bool enable)
    {
        enabled = enable;
    }

    public void onAssetAmountChanged(int amount)
    {
        UpdateAmount(amount);
    }

    public void setSelected(bool selected = true)
    {
        // The colour goes to an Image on this GameObject, if one exists; the toggle's on or off
        // state is separate.
        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.color = selected ? SelectionColor : DefaultColor;
        }
    }

    private void onViewClicked()
    {
        if (enabled)
        {
            handBoosterSelectCommand.Execute(BoosterType);
        }
    }

    void ObserverInterface.Update(ObservationSubjectInterface theChangedSubject)
    {
        // Subjects are compared by reference with the injected instances.
        if (theChangedSubject == playerBoosterAsset)
        {
            if (playerBoosterAsset.GetBoosterType() == BoosterType)
            {
                UpdateAmount(playerBoosterAsset.GetAmount());
                // Sync runs after the view has updated, and only for this view's type.
                handBoosterSyncCommand.Execute(BoosterType);
            }
        }
        else if (theChangedSubject == popupBoosterPurchaseCongratsCommand)
        {
            if (popupBoosterPurchaseCongratsCommand.GetBoosterType() == BoosterType)
            {
                // A purchase for this type selects the booster directly, skipping OnSelect's
                // amount check and its sound.
                toggle.isOn = true;
                onViewClicked();
            }
        }
    }
}
