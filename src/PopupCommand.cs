using System.Collections.Generic;
using System.IO;
using UnityEngine;
using strange.extensions.context.api;

/// <summary>
/// Opens pop-ups: instantiates the type's prefab from prefab/popups under the main canvas of this
/// context's scene (so the view joins this context and is injected), pushes it on the context's
/// stack and shows it with what its Show needs. Create leaves the showing to the caller.
/// </summary>
public sealed class PopupCommand
{
	[Inject] public Player player { get; set; }
	[Inject] public Stack<PopupView> popups { get; set; }
	[Inject(ContextKeys.CONTEXT_VIEW)] public GameObject contextView { get; set; }

	public void Open(PopupType type)
	{
		Show(Create(type));
	}

	public void Open(PopupType type, object data)
	{
		Show(Create(type));
	}

	public T Open<T>(PopupType type) where T : PopupView
	{
		T view = Create<T>(type);
		Show(view);
		return view;
	}

	public T Create<T>(PopupType type) where T : PopupView
	{
		// Prefab names are the type in lower case with dashes, e.g. LIFE_SHOP -> "life-shop".
		string path = Path.Combine(HDConst.PREFAB_POPUP_FOLDER, type.ToString().ToLowerInvariant().Replace('_', '-'));
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null)
		{
			Debug.LogWarning("PopupCommand: no prefab " + path);
			return null;
		}
		// A blank prefab is asked for its view first, so that the view and what it refers to are made
		// inside the prefab (as if it had held them) and copied with it.
		T view = prefab.GetComponent<T>() != null ? Object.Instantiate(prefab, GetParent()).GetComponent<T>() : null;
		if (view == null)
		{
			Debug.LogWarning("PopupCommand: " + path + " holds no " + typeof(T).Name);
			return null;
		}
		view.init();
		PopupDismissCommand.RemoveClosed(popups);
		popups.Push(view);
		return view;
	}

	// The view class of each pop-up type (a blank prefab gets its view from here).
	private PopupView Create(PopupType type)
	{
		switch (type)
		{
			case PopupType.ROOM_LIST: return Create<HDRoomListPopupView>(type);
			case PopupType.GEM_SHOP: return Create<GemShopView>(type);
			case PopupType.LIFE_SHOP: return Create<LifeShopView>(type);
			case PopupType.LEVEL_DETAIL: return Create<LevelDetailView>(type);
			case PopupType.HD_LEVEL_GIFT: return Create<HDLevelGiftPopup>(type);
			case PopupType.HD_SYNC_REQUEST: return Create<HDSyncRequestPopupView>(type);
			case PopupType.LEVEL_DETAIL_MATCH: return Create<LevelDetailMatchView>(type);
			case PopupType.LEVEL_COMPLETED: return Create<LevelCompletedView>(type);
			case PopupType.OUT_OF_MOVES: return Create<OutOfMovesView>(type);
			case PopupType.NO_MORE_AVAILABLE_SHUFFLES: return Create<NoMoreAvailableShufflesView>(type);
			case PopupType.QUIT_LEVEL: return Create<QuitLevelView>(type);
			case PopupType.PURCHASE_CONGRATS: return Create<PurchaseCongratsView>(type);
			case PopupType.PRE_BOOSTER_SHOP: return Create<PreBoosterShopView>(type);
			case PopupType.PURCHASE_FAILED: return Create<PurchaseFailedView>(type);
			case PopupType.RATE_US: return Create<RateUsView>(type);
			case PopupType.SP_ONE_POPUP: return Create<SpecialOfferOneView>(type);
			case PopupType.COUPON_INFO: return Create<CouponInfoView>(type);
			case PopupType.NEW_BOOSTER_SHOP: return Create<NewBoosterShopView>(type);
			case PopupType.HD_LANG_SELECT: return Create<SelectLangView>(type);
			case PopupType.HD_SETTINGS: return Create<HDSettingsView>(type);
			case PopupType.HD_ROOM_COMPLETE: return Create<HDRoomCompletePopupView>(type);
			case PopupType.HD_INFINITE_LIFE: return Create<HDInfiniteLifePopup>(type);
			case PopupType.HD_BONUS_ROOM_COMING_SOON: return Create<HDBonusRoomComingSoonPopup>(type);
			case PopupType.DOWNLOAD_WARNING: return Create<HDDownloadWarningPopup>(type);
			case PopupType.UPDATE_POPUP: return Create<UpdatePopupView>(type);
			case PopupType.HD_MAP_ROOM_COMING_SOON: return Create<HDMapRoomComingSoonPopup>(type);
		}
		Debug.LogWarning("PopupCommand: no view for pop-up " + type);
		return null;
	}

	private void Show(PopupView view)
	{
		switch (view)
		{
			case null: break;
			case LifeShopView v: v.Show(HDConst.LIFE_MAXIMUM - player.Lives); break;
			case GemShopView v: v.Show(player.Gems); break;
			case LevelDetailMatchView v: v.Show(player, false); break;
			case LevelDetailView v: v.Show(player); break;
			case PreBoosterShopView v: v.Show(NewBoosterShopView.boosterType); break;
			case NewBoosterShopView v: v.Show(NewBoosterShopView.boosterType); break;
			default: view.Show(); break;
		}
		// The pre-level booster buttons learn the player's amounts from these notifications.
		if (view is LevelDetailView) player.RefreshBoosterAssets();
	}

	// The main canvas of this context's scene, else the context view itself.
	private Transform GetParent()
	{
		foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
		{
			if (canvas.CompareTag("MainCanvas") && canvas.gameObject.scene == contextView.scene)
			{
				return canvas.transform;
			}
		}
		return contextView.transform;
	}
}
