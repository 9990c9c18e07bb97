/*
 * Configures the game's StrangeIoC context. It first settles which context is the shared first
 * context. In that first context only, it registers cross-context singletons for the player,
 * managers and sprite providers, plus one named IElement binding per board element type. Later
 * contexts resolve through those cross-context bindings. In those later contexts, postBindings
 * switches off the Lights under the context view. Launch also sets the target frame rate to 60.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using strange.extensions.context.api;
using strange.extensions.context.impl;

public class HDContext: MVCSContext    {

	public HDContext (MonoBehaviour view)
		: base (view)
	{
	}

	public HDContext (MonoBehaviour view, ContextStartupFlags flags)
		: base (view, flags)
	{
	}

	public override void Launch ()
	{
		base.Launch ();
		// Set after base.Launch has run; Unity treats the value as a requested rate, not a
		// guaranteed one.
		Application.targetFrameRate = 60;
	}

	protected override void addCoreComponents(){
		// Only a cross-context-capable first context can host the shared bindings;
		// HDGlobal.crossContext is written only while null, so the first one seen stays stored.
		if (Context.firstContext is ICrossContextCapable) {
			if (HDGlobal.crossContext == null) {
				HDGlobal.crossContext = (ICrossContextCapable)Context.firstContext;
			}

			// If Context.firstContext no longer points at the stored context, this context is
			// registered with the stored one through AssignCrossContext and firstContext is set
			// back to it, so the firstContext checks in mapBindings, bindElement and postBindings
			// treat this context as a secondary one.
			if (HDGlobal.crossContext != Context.firstContext) {
				HDGlobal.crossContext.AssignCrossContext (this);
				Context.firstContext = (IContext)HDGlobal.crossContext;
			}
		}
		base.addCoreComponents ();
	}
	//Override of the hook to introduce additional bindings
	protected override void mapBindings(){
		base.mapBindings ();

		// CrossContext singletons are bound only in the first context; later contexts resolve the
		// same instance through the cross-context binder rather than building their own.
		if (Context.firstContext == this) {
			injectionBinder.Bind<Player>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerLevelProgress>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerGems>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerLife>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerLifeTimer>().ToSingleton().CrossContext();
			injectionBinder.Bind<PlayerBoosterAsset>().ToSingleton().CrossContext();
			injectionBinder.Bind<StatsManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<DatabaseManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<RefoundManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<FacebookManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<LevelLogService>().ToSingleton().CrossContext();
			injectionBinder.Bind<LevelEscapeCommand>().ToSingleton().CrossContext();
			injectionBinder.Bind<ElementSpriteProvider> ().ToSingleton ().CrossContext ();
			injectionBinder.Bind<GoalSpriteProvider> ().ToSingleton ().CrossContext ();
		}

		// elements
		bindElement<ElementSpawn> (ElementType.NONE);
		bindElement<ElementSimple> (ElementType.SIMPLE);
		bindElement<ElementBlockerCocos> (ElementType.BLOCKER_COCOS);
		bindElement<ElementBlockerBush> (ElementType.BLOCKER_BUSH);
		bindElement<ElementBlockerStone> (ElementType.BLOCKER_STONE);
		bindElement<ElementChargingFlower> (ElementType.BLOCKER_CHARGING_FLOWER);
		bindElement<ElementBlockerStoneHead> (ElementType.BLOCKER_STONE_HEAD);
		bindElement<ElementBlockerDjembeDrum> (ElementType.BLOCKER_DJEMBE_DRUM);
		bindElement<ElementJelly> (ElementType.JELLY);
		bindElement<ElementSinkerTurtle> (ElementType.SINKER_TURTLE);
		bindElement<ElementSinkerSnail> (ElementType.SINKER_SNAIL);

		// Boosters get a second key, e.g. ElementBoosterSquare resolves from
		// ElementType.BOOSTER_SQUARE or from BoosterType.SQUARE.
		bindElement<ElementBoosterStripeVertical> (ElementType.BOOSTER_STRIPE_VERTICAL, BoosterType.STRIPE_VERTICAL);
		bindElement<ElementBoosterStripeHorizontal> (ElementType.BOOSTER_STRIPE_HORIZONTAL, BoosterType.STRIPE_HORIZONTAL);
		bindElement<ElementBoosterDiagonals> (ElementType.BOOSTER_DIAGONALS, BoosterType.DIAGONALS);
		bindElement<ElementBoosterSquare> (ElementType.BOOSTER_SQUARE, BoosterType.SQUARE);
		bindElement<ElementBoosterSuperColor> (ElementType.BOOSTER_SUPER_COLOR, BoosterType.SUPER_COLOR);
		bindElement<HDElementBoosterFlyer> (ElementType.BOOSTER_FLYER, BoosterType.FLYER);
		bindElement<ElementCage> (ElementType.CAGE);
		bindElement<ElementSteelCage> (ElementType.STEELCAGE);

		bindElement<ElementBee> (ElementType.BEE);
		bindElement<ElementBeeHoney> (ElementType.BEE_HONEY);
		bindElement<ElementColorFlower> (ElementType.COLOR_FLOWER);
		bindElement<ElementClam> (ElementType.CLAM);
		bindElement<ElementClamPearl> (ElementType.CLAM_PEARL);
		bindElement<ElementColorChanging> (ElementType.COLOR_CHANGING);
		bindElement<ElementChargingCrystal> (ElementType.CHARGING_CRYSTAL);
		bindElement<ElementSurpriseBox> (ElementType.SURPRISE_BOX);
		bindElement<ElementIce> (ElementType.ICE);
		bindElement<ElementIceGenerator> (ElementType.ICE_GENERATOR);
		bindElement<ElementEggNest> (ElementType.EGG_NEST);
		bindElement<ElementEgg> (ElementType.EGG);
		bindElement<ElementChest> (ElementType.CHEST);
		bindElement<ElementKakapo> (ElementType.KAKAPO);
		bindElement<ElementKakapoFeather> (ElementType.KAKAPO_FEATHER);
		bindElement<ElementTorch> (ElementType.TORCH);
		bindElement<ElementCalendar> (ElementType.CALENDAR);
		bindElement<ElementBubbleSponge>(ElementType.BUBBLE_SPONGE);
		bindElement<ElementBubble>(ElementType.BUBBLE);
		bindElement<ElementGeyser>(ElementType.GEYSER);
		bindElement<ElementSpider>(ElementType.SPIDER);
		bindElement<ElementSpiderPlank>(ElementType.SPIDER_PLANK);
		bindElement<ElementSpreadingGrass>(ElementType.SPREADING_GRASS);
		bindElement<ElementJellyChain>(ElementType.JELLY_CHAIN);
		bindElement<ElementFruitPlate>(ElementType.FRUIT_PLATE);
		bindElement<ElementStoneRock>(ElementType.STONE_ROCK);
		bindElement<ElementPaperLanternLamp>(ElementType.PAPER_LANTERN_LAMP);
		bindElement<ElementButterfly>(ElementType.BUTTERFLY);
		bindElement<ElementFireflyJar>(ElementType.FIREFLY_JAR);
		bindElement<HDElementSteelPlate>(ElementType.STEEL_PLATE);
		bindElement<HDElementBookshelf>(ElementType.BOOKSHELF);
		bindElement<HDElementBook>(ElementType.BOOK);
		bindElement<HDElementSafeBox>(ElementType.SAFEBOX);
		bindElement<HDElementSafeBoxRing>(ElementType.SAFEBOX_RING);
	}

	/// <summary>
	/// Binds each element type by name under IElement so it can be resolved by ElementType, and a
	/// booster also by its BoosterType. The binding is made only in the first context.
	/// </summary>
	protected virtual void bindElement<ET>(ElementType elementType, BoosterType? boosterType = null) where ET : IElement{

		// Later contexts still call this for every element but bind nothing, relying on the first
		// context's cross-context bindings.
		if (Context.firstContext == this) {
			// Without ToSingleton, each lookup by this name builds a fresh ET instead of sharing
			// one element.
			injectionBinder.Bind<IElement> ().To<ET> ().ToName (elementType).CrossContext ();
			// The BoosterType binding is separate from the ElementType one, so a lookup by either
			// key gets its own instance.
			if (boosterType.HasValue)
				injectionBinder.Bind<IElement> ().To<ET> ().ToName (boosterType.Value).CrossContext ();
		}
	}

	//Override of the Post Bindings hook
	protected override void postBindings(){
		base.postBindings ();

		// Skipped in the first context and when no first context exists.
		if (Context.firstContext != null && Context.firstContext != this) {

			// GetComponentsInChildren also includes the context view itself but skips inactive
			// objects, so Lights under disabled children are left as they are.
			Component[] compLights = (this.contextView as GameObject).GetComponentsInChildren<Light> ();
			for (int i = 0; i < compLights.Length; i++) {
				Light compLight = compLights[i] as Light;
				compLight.enabled = false;
			}
		}
	}

}
