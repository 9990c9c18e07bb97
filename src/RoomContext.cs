/*
 * Dependency-injection context for the room scene: mapBindings adds commands, a shared popup
 * stack, views and providers to the base bindings, and Launch resolves and runs StartCommand once
 * the base launch has finished.
 */
using System.Collections.Generic;

using UnityEngine;

using TMPro;
using strange.extensions.context.api;
using strange.extensions.context.impl;

public sealed class RoomContext : HDContext
{
	public RoomContext(MonoBehaviour view) : base(view)
	{

	}
	
	public override void Launch()
	{
		// Runs first, so StartCommand and its dependencies are resolved only after the base
		// context has launched.
		base.Launch();
		StartCommand startCommand = injectionBinder.GetInstance<StartCommand>();
		if (startCommand != null)
		{
			startCommand.Execute();
		}
	}
	
	protected override void mapBindings()
	{
		// Maps the base bindings first, so types bound there are available to the types bound
		// below.
		base.mapBindings();
		
		//COMMANDS

		this.injectionBinder.Bind<StartCommand>().ToSingleton();
        // ToSingleton makes every injection of a command type resolve to one shared instance, so
        // any state a command holds carries over between executions.
        this.injectionBinder.Bind<LevelRequestCommand>().ToSingleton();
        this.injectionBinder.Bind<LevelLoadCommand>().ToSingleton();
        this.injectionBinder.Bind<FirstMapCreatedCommand>().ToSingleton();
        this.injectionBinder.Bind<PopupCommand>().ToSingleton();
        this.injectionBinder.Bind<PopupGemPurchaseCongratsCommand>().ToSingleton();
        this.injectionBinder.Bind<PopupLifePurchaseCongratsCommand>().ToSingleton();
        this.injectionBinder.Bind<PopupBoosterPurchaseCongratsCommand>().ToSingleton();
        this.injectionBinder.Bind<PopupDismissCommand>().ToSingleton();
        this.injectionBinder.Bind<PreLevelBoosterEnableCommand>().ToSingleton();
        this.injectionBinder.Bind<LifePurchaseCommand>().ToSingleton();
        this.injectionBinder.Bind<NextActionCommand>().ToSingleton();
        this.injectionBinder.Bind<GemPurchaseCommand>().ToSingleton();
        this.injectionBinder.Bind<BoosterPurchaseCommand>().ToSingleton();
        this.injectionBinder.Bind<PopupCoinQuestCongratsCommand>().ToSingleton();
        this.injectionBinder.Bind<LoadFriendDataFromServerCommand>().ToSingleton();
        this.injectionBinder.Bind<LoadSelfDataFromServerCommand>().ToSingleton();
        this.injectionBinder.Bind<GoToHighestLevelCommand>().ToSingleton();
        this.injectionBinder.Bind<GetRewardsFromCoinChestCommand>().ToSingleton();
        
        

		//Stacks
        this.injectionBinder.Bind<Stack<PopupView>>().ToSingleton();

        // Mediator section
        injectionBinder.Bind<HDRoomMenuView>().ToSingleton();
        injectionBinder.Bind<LevelDetailView>().ToSingleton();
        // Without ToSingleton, each injection of these button and meter views gets a new instance
        // instead of a shared one.
        injectionBinder.Bind<PreLevelExtraMovesButtonView>();
        injectionBinder.Bind<PreLevelBoosterSuperColorButtonView>();
        injectionBinder.Bind<PreLevelBoosterStripeBombButtonView>();
        injectionBinder.Bind<LifeMeterView>();
        injectionBinder.Bind<GemMeterView>();
        injectionBinder.Bind<ElementSpriteProvider>().ToSingleton();
        injectionBinder.Bind<GoalSpriteProvider>().ToSingleton();
        // One shared TutorialSubject, so every class that injects it sets and observes the same
        // state.
        injectionBinder.Bind<TutorialSubject>().ToSingleton();
        
	}
}
