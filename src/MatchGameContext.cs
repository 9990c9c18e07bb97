using System.Collections.Generic;

using UnityEngine;

using strange.extensions.pool.api;

/// <summary>
/// Context of the match scene. It binds the board, its commands, mechanics and pools, then starts
/// the level. Elements ask for their pools and mechanics under a boxed ElementType or a boxed int
/// (different names), and boosters are asked for by BoosterType, so each is bound under every name.
/// </summary>
public sealed class MatchGameContext : HDContext
{
	public MatchGameContext(MonoBehaviour view) : base(view)
	{
	}

	public override void Launch()
	{
		base.Launch();

		// The sinkers are asked for by int as well; the int names share the enum-named instance.
		bindSameInstance<MechanicSinker>(ElementType.SINKER_SNAIL, (int)ElementType.SINKER_SNAIL);
		bindSameInstance<MechanicSinker>(ElementType.SINKER_TURTLE, (int)ElementType.SINKER_TURTLE);

		injectionBinder.GetInstance<LevelStartCommand>().Execute();
	}

	protected override void mapBindings()
	{
		// The base binds the IElement names and calls bindElement below for each element type.
		base.mapBindings();

		// model
		injectionBinder.Bind<Grid>().ToSingleton();
		injectionBinder.Bind<ViewInterface>().ToSingleton();
		injectionBinder.Bind<ModelInterface>().ToSingleton();
		injectionBinder.Bind<ElementCreator>().ToSingleton();
		injectionBinder.Bind<ElementActivityList>().ToSingleton();
		injectionBinder.Bind<ElementMatchesFinder>().ToSingleton();
		injectionBinder.Bind<ElementRouteMap>().ToSingleton();
		injectionBinder.Bind<ILevelConfigService>().To<LevelCSVConfigService>().ToSingleton();
		injectionBinder.Bind<HandBoosterAssets>().ToSingleton();
		injectionBinder.Bind<HandBoosterSelection>().ToSingleton();
		injectionBinder.Bind<HandBoosterSubject>().ToSingleton();

		// commands
		injectionBinder.Bind<LevelStartCommand>().ToSingleton();
		injectionBinder.Bind<LevelSetupCommand>().ToSingleton();
		injectionBinder.Bind<GridCompleteCommand>().ToSingleton();
		injectionBinder.Bind<GridShuffleCommand>().ToSingleton();
		injectionBinder.Bind<GameOverCommand>().ToSingleton();
		injectionBinder.Bind<AddMovesCommand>().ToSingleton();
		injectionBinder.Bind<ElementSwapCommand>().ToSingleton();
		injectionBinder.Bind<ElementTouchCommand>().ToSingleton();
		injectionBinder.Bind<ElementResponseCommand>().ToSingleton();
		injectionBinder.Bind<ElementReplaceCommand>().ToSingleton();
		injectionBinder.Bind<HandBoosterSelectCommand>().ToSingleton();
		injectionBinder.Bind<HandBoosterSyncCommand>().ToSingleton();
		injectionBinder.Bind<LevelReplayCommand>().ToSingleton();
		injectionBinder.Bind<LevelReplayRequestCommand>().ToSingleton();
		injectionBinder.Bind<LevelRequestCommand>().ToSingleton();
		injectionBinder.Bind<LevelLoadCommand>().ToSingleton();

		// boosters: the board boosters' command, the super color's, and the hand boosters'
		injectionBinder.Bind<BoosterCommand>().ToSingleton().ToName(BoosterType.NONE);
		injectionBinder.Bind<BoosterCommand>().To<BoosterCommandSuperColor>().ToSingleton().ToName(BoosterType.SUPER_COLOR);
		injectionBinder.Bind<BoosterCommand>().To<HDHummerHandBoosterCommand>().ToSingleton().ToName(BoosterType.HUMMER);
		injectionBinder.Bind<BoosterCommand>().To<HDBrushHandBoosterCommand>().ToSingleton().ToName(BoosterType.BRUSH);
		injectionBinder.Bind<BoosterCommand>().To<HDBowlHandBoosterCommand>().ToSingleton().ToName(BoosterType.BOWL);
		injectionBinder.Bind<IHandBooster>().To<HDHummerHandBooster>().ToSingleton().ToName(BoosterType.HUMMER);
		injectionBinder.Bind<IHandBooster>().To<HDBrushHandBooster>().ToSingleton().ToName(BoosterType.BRUSH);
		injectionBinder.Bind<IHandBooster>().To<HDBowlHandBooster>().ToSingleton().ToName(BoosterType.BOWL);

		// mechanics
		injectionBinder.Bind<MechanicBeeHoney>().ToSingleton();
		injectionBinder.Bind<MechanicButterfly>().ToSingleton();
		injectionBinder.Bind<MechanicCalendar>().ToSingleton();
		injectionBinder.Bind<MechanicChargingCrystal>().ToSingleton();
		injectionBinder.Bind<MechanicChargingFlower>().ToSingleton();
		injectionBinder.Bind<MechanicColorChanging>().ToSingleton();
		injectionBinder.Bind<MechanicEggNest>().ToSingleton();
		injectionBinder.Bind<MechanicFireflyJar>().ToSingleton();
		injectionBinder.Bind<MechanicIce>().ToSingleton();
		injectionBinder.Bind<MechanicKakapoFeather>().ToSingleton();
		injectionBinder.Bind<MechanicPaperLanternLamp>().ToSingleton();
		injectionBinder.Bind<MechanicSpider>().ToSingleton();
		injectionBinder.Bind<MechanicSpreadingGrass>().ToSingleton();
		injectionBinder.Bind<MechanicSurpriseBox>().ToSingleton();
		injectionBinder.Bind<MechanicTorch>().ToSingleton();
		injectionBinder.Bind<MechanicSinker>().To<MechanicSinkerSnail>().ToSingleton().ToName(ElementType.SINKER_SNAIL);
		injectionBinder.Bind<MechanicSinker>().To<MechanicSinkerTurtle>().ToSingleton().ToName(ElementType.SINKER_TURTLE);
		injectionBinder.Bind<MechanicSpreadableAbstract>().To<MechanicClamPearl>().ToSingleton().ToName(ElementType.CLAM);
		injectionBinder.Bind<MechanicSpreadableAbstract>().To<MechanicGeyser>().ToSingleton().ToName(ElementType.GEYSER);

		// popups and the purchases made from them
		injectionBinder.Bind<PopupCommand>().ToSingleton();
		injectionBinder.Bind<PopupDismissCommand>().ToSingleton();
		injectionBinder.Bind<PopupGemPurchaseCongratsCommand>().ToSingleton();
		injectionBinder.Bind<PopupLifePurchaseCongratsCommand>().ToSingleton();
		injectionBinder.Bind<PopupBoosterPurchaseCongratsCommand>().ToSingleton();
		injectionBinder.Bind<GemPurchaseCommand>().ToSingleton();
		injectionBinder.Bind<LifePurchaseCommand>().ToSingleton();
		injectionBinder.Bind<BoosterPurchaseCommand>().ToSingleton();
		injectionBinder.Bind<PreLevelBoosterEnableCommand>().ToSingleton();
		injectionBinder.Bind<Stack<PopupView>>().ToSingleton();
	}

	/// <summary>
	/// Each element type gets one pool, bound under the boxed ElementType, the boxed int and, for a
	/// booster, the boxed BoosterType.
	/// </summary>
	protected override void bindElement<ET>(ElementType elementType, BoosterType? boosterType = null)
	{
		base.bindElement<ET>(elementType, boosterType);

		var pool = new ElementPool<ET>();
		pool.instanceProvider = new ElementInstanceProvider(elementType, injectionBinder);
		injectionBinder.Bind<IPool>().ToValue(pool).ToName(elementType);
		injectionBinder.Bind<IPool>().ToValue(pool).ToName((int)elementType);
		if (boosterType.HasValue)
		{
			injectionBinder.Bind<IPool>().ToValue(pool).ToName(boosterType.Value);
		}
	}

	private void bindSameInstance<T>(object boundName, object otherName)
	{
		T instance = injectionBinder.GetInstance<T>(boundName);
		injectionBinder.Bind<T>().ToValue(instance).ToName(otherName);
	}
}
