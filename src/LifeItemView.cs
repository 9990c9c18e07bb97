/*
 * Shows one life bundle as "x N" with its gem cost, and on selection runs the life purchase
 * command with that life count and gem cost.
 */
using UnityEngine;
using TMPro;
using strange.extensions.mediation.impl;

public class LifeItemView : View
{
    public TextMeshProUGUI txtLifeAmount;
    public TextMeshProUGUI txtGemAmount;
    public int amount;
    public int gemAmount;

    [Inject] public LifePurchaseCommand lifePurchaseCommand { get; set; }

    protected override void Start()
    {
        txtLifeAmount.text = "x " + amount.ToString();
        txtGemAmount.text = gemAmount.ToString();
    }

    public void OnItemSelected()
    {
        lifePurchaseCommand.Execute(amount, gemAmount);
    }
}
