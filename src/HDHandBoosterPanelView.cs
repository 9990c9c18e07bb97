/*
 * Builds and drives the row of hand-booster toggles. Each created asset instantiates a prefab
 * under this panel and joins the shared ToggleGroup, so only one toggle is on at a time. It then
 * gets a sprite chosen by booster type and is recorded in handBoosterAssetMap. Later amount,
 * selection and enable calls look the view up by BoosterType through that map, so they reach only
 * boosters created earlier.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public sealed class HDHandBoosterPanelView : MonoBehaviour
{
	private const int HAND_BOOSTER_COUNT = 2;

	[SerializeField] private GameObject Prefab;
	[SerializeField] private HandBoosterSprites boosterSprites;

	private ToggleGroup toggleGroup;

	private void Awake()
	{
		toggleGroup = GetComponent<ToggleGroup>();
	}

	/// <summary>
	/// A second call for the same type replaces the map entry, so later updates reach only the
	/// newest view. Types with no sprite case get a null sprite. An item lacking a
	/// HandBoosterAssetView stays in the panel but is never tracked.
	/// </summary>
	public void onHandBoosterAssetCreated(BoosterType target, int amount)
	{
		var item = Instantiate(Prefab, transform);
		item.GetComponent<Toggle>().group = toggleGroup;
		item.transform.localScale = Vector3.one;
		var handBoosterAssetView = item.GetComponent<HandBoosterAssetView>();
		if (handBoosterAssetView != null)
		{
			handBoosterAssetMap[target] = handBoosterAssetView;
			Sprite sprite = null;
			switch (target)
			{
				case BoosterType.HUMMER:
					sprite = boosterSprites.hummer;
					break;
				case BoosterType.BRUSH:
					sprite = boosterSprites.brush;
					break;
				case BoosterType.BOWL:
					sprite = boosterSprites.bowl;
					break;
				default:
					break;
			}
			StartCoroutine(initItem(handBoosterAssetView, sprite, target, amount));
		}
	}

	/// <summary>
	/// Waits until the end of the frame before init and passes the panel's enabled flag as it
	/// stands then, so an onGridEnabled call made in the same frame still reaches the new item.
	/// </summary>
	IEnumerator initItem(HandBoosterAssetView item, Sprite sprite, BoosterType target, int amount)
	{
		yield return new WaitForEndOfFrame();
		item.init(target, sprite, amount, enabled);
	}
	
	public void onGridEnabled(bool value)
	{
		enabled = value;
		foreach(var kvp in handBoosterAssetMap)
        {
			var handBoosterAssetView = kvp.Value;
			handBoosterAssetView?.setEnabled(value);
        }
	}

	/// <summary>
	/// Turns the panel on but leaves enabled only the view whose BoosterType matches target,
	/// disabling every other tracked view.
	/// </summary>
	public void SetEnabledOnly(BoosterType target)
    {
		enabled = true;
		foreach (var kvp in handBoosterAssetMap)
        {
			var handBoosterAssetView = kvp.Value;
			handBoosterAssetView?.setEnabled(handBoosterAssetView.BoosterType == target);
		}
    }

	public void onHandBoosterAssetAmountChanged(BoosterType target, int amount)
	{
		HandBoosterAssetView handBoosterAssetView = null;
		handBoosterAssetMap.TryGetValue(target, out handBoosterAssetView);
		handBoosterAssetView?.onAssetAmountChanged(amount); 
	}

	public void onHandBoosterSelected(BoosterType target, bool selected)
	{
		HandBoosterAssetView handBoosterAssetView = null;
		handBoosterAssetMap.TryGetValue(target, out handBoosterAssetView);
		handBoosterAssetView?.setSelected(selected);
	}

	/// <summary>
	/// Sized for four entries and keyed through BoosterTypeComparer; entries are added only by
	/// onHandBoosterAssetCreated.
	/// </summary>
	private Dictionary<BoosterType, HandBoosterAssetView> handBoosterAssetMap = new Dictionary<BoosterType, HandBoosterAssetView>(4, new BoosterTypeComparer());

	[System.Serializable]
	struct HandBoosterSprites
    {
		public Sprite hummer;
		public Sprite brush;
		public Sprite bowl;
    }

}
