/*
 * Shows the player's current level number in a text label, set once in Awake from the injected
 * Player and again whenever SetLevelText is called.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class HDPlayerPlayLevelView : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI levelText;

	private int currentLevel;

	[Inject]
	public Player player 
	{
		get;
		set;
	}

	public void Awake()
	{
		// player must already be injected when Awake runs.
		SetLevelText(player.LevelNumber);
	}

	public void SetLevelText(int value)
	{
		currentLevel = value;

		if (levelText != null)
		{
			levelText.text = currentLevel.ToString();
		}
	}
}
