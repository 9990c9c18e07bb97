/*
 * Info popup that shows a fixed build label and the player ID from StatsManager, with two buttons
 * that each open an external page.
 */
using UnityEngine;
using TMPro;

public class HDGameInfo : PopupView {
    [SerializeField] private TextMeshProUGUI versionText;
    [SerializeField] private TextMeshProUGUI playerIDText;

    [Inject] public StatsManager statsManager { get; set; }


    override protected void Awake()
    {
        // base.Awake runs first. The version label is filled only if it is assigned. If the player
        // ID label is missing, the method returns before StatsManager is read.
        base.Awake();
        TextMeshProUGUI versionTextComponent = versionText;
        if (versionTextComponent != null)
        {
            versionTextComponent.SetText("hc1.3.11.2g");
        }

        TextMeshProUGUI playerIDComponent = playerIDText;
        if (playerIDComponent == null)
        { 
            return;
        }
        playerIDComponent.SetText(statsManager.getUIDView());
    }

    public override void OnCancel() {
        base.OnCancel();
    }


	public void OnPrivacyClicked()
	{
        Application.OpenURL("https://www.baidu.com/");
	}

    public void OnTermClicked()
    {
        Application.OpenURL("https://www.baidu.com/");
    }
}
