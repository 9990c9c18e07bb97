/*
 * Shows the life refill offer and starts its purchase. Show takes the number of lives missing and
 * prices it (1 to 5 lives cost 10, 12, 15, 20 or 25). At zero it turns the item into a disabled
 * "Max" state labelled as full. OnItemSelected hands the amount and price stored by Show to the
 * injected purchase command, so Show must run first. OnConnect prompts a Facebook login with
 * OnLoginComplete as its callback, and that callback picks which of the ask, connect or invite
 * buttons to show.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.command.api;
using TMPro;
using Facebook.Unity;

public class LifeShopView : PopupView
{
    public TextMeshProUGUI textAmount;
    public TextMeshProUGUI textPrice;

    [SerializeField]
    private HDTextLocalization description;

    public GameObject lifeItem;
    public GameObject button;

    public GameObject gButtonAsk;
    public GameObject gButtonConnect;
    public GameObject gButtonInvite;


    /// <summary>
    /// Set by Show and read by OnItemSelected and OnLoginComplete; amount 0 means lives are full.
    /// </summary>
    private int amount;
    private int price;

    [Inject]
    public LifePurchaseCommand lifePurchaseCommand { set; get; }

    [Inject]
    public FacebookManager facebookManager { set; get; }

    [Inject]
    public DatabaseManager databaseManager { set; get; }


    public void Show(int amountNeeded)
    {
        amount = amountNeeded;

        // An amount outside 0 to 5 matches no branch and keeps price at its earlier value, which
        // is zero on a new instance.
        if (amount == 1)
        {
            price = 10;
        }
        else if (amount == 2)
        {
            price = 12;
        }
        else if (amount == 3)
        {
            price = 15;
        }
        else if (amount == 4)
        {
            price = 20;
        }
        else if (amount == 5)
        {
            price = 25;
        }

        textAmount.text = amount.ToString();
        textPrice.text = price.ToString();

        if (amount == 0)
        {
            price = 0; // 넘 돈으면 안되니 걍 0으로 설정
            button.SetActive(false);
            lifeItem.GetComponent<SFX>().enabled = false;
            lifeItem.GetComponent<ButtonClickEffect>().enabled = false;
            lifeItem.GetComponent<Button>().enabled = false;

            textAmount.text = "Max";
            textAmount.fontSize = 60;
            description.SetText("Life is Full!");
        }
        else
        {
            description.SetText("Refill!");
        }

        facebookManager.IsLoggedIn();


        base.Show();
    }

    public void OnItemSelected()
    {
        lifePurchaseCommand.Execute(amount, price);
    }

    public void OnAskForLife()
    {
        facebookManager.AskForLife();
    }

    public void OnLoginComplete()
    {

        // Logged in with full lives offers only inviting, logged in otherwise offers only asking
        // for lives, and logged out offers only connecting.
        if (FB.IsLoggedIn)
        {

            facebookManager.GetSelfID();

            if (amount == 0)
            {
                gButtonAsk.SetActive(false);
                gButtonConnect.SetActive(false);
                gButtonInvite.SetActive(true);
            }
            else
            {
                gButtonAsk.SetActive(true);
                gButtonConnect.SetActive(false);
                gButtonInvite.SetActive(false);
            }
        }
        else
        {
            gButtonAsk.SetActive(false);
            gButtonConnect.SetActive(true);
            gButtonInvite.SetActive(false);
        }
    }

    public void OnConnect()
    {
        FBLogin.PromptForLogin(OnLoginComplete);
        // Hidden at once so it can't be pressed twice; OnLoginComplete shows it again if the login
        // did not succeed.
        gButtonConnect.SetActive(false);
    }

    public void OnInvite()
    {
        facebookManager.InviteFriends();
    }



}
