/*
 * Level screen canvas view. On start it shows the room capture as the background when one is
 * assigned and writes the player's level number. It opens the quit-level popup from the rollback
 * button and replays the level on the R key.
 */
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class HDLevelView : View
{
    [Inject]
    public ModelInterface modelInterface { get; set; }

    [Inject]
    public PopupCommand popupCommand { get; set; }

    [Inject]
    public Player player { get; set; }

    public TextMeshProUGUI levelText;
    [SerializeField] private RawImage background;
    [SerializeField] private Button LevelRollbackButton;
    [SerializeField] private GameObject debugVersion;
    [SerializeField] private TextMeshProUGUI debugVersionTxt;


    /// <summary>
    /// Opens the QUIT_LEVEL popup rather than rolling back directly, leaving the choice to that
    /// popup.
    /// </summary>
    public void OnLevelRollbackButtonClicked()
    {
        popupCommand.Open(PopupType.QUIT_LEVEL);
    }

    protected override void Start()
    {
        base.Start();

        if (background != null)
        {
            background.texture = HDGlobal.RoomCapture;
        }

        levelText.text = player.LevelNumber.ToString();
    }
    private void Update()
    {
        // Checked every frame with no other condition, so releasing R while this view is active
        // replays the level.
        if (Input.GetKeyUp(KeyCode.R))
        {
            modelInterface.replayLevel();
        }
    }

}
