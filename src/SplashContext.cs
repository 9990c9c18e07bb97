/*
 * Dependency context for the splash scene. It swaps the core command binder for
 * SignalCommandBinder, binds the shared player and manager singletons across contexts only when it
 * is the first context created, and binds two server-loading commands as singletons local to
 * itself.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using strange.extensions.injector.api;

public class SplashContext : MVCSContext
{
    public SplashContext(MonoBehaviour view) : base(view)
    {
    }

    public SplashContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
    {
    }

    protected override void addCoreComponents()
    {
        base.addCoreComponents();
        // SignalCommandBinder is better when Commands need parameters
        injectionBinder.Unbind<ICommandBinder>();
        // Rebinding after the Unbind above replaces the default command binder registered by the
        // base call.
        injectionBinder.Bind<ICommandBinder>().To<SignalCommandBinder>().ToSingleton();
    }

    protected override void mapBindings()
    {
        base.mapBindings();

        /// First (middle) context ///
        ///--- Model ---
        if (Context.firstContext == this)
        {
            // When this context is not the first, these bindings are not made here and must come
            // from the first context's cross-context bindings.
            injectionBinder.Bind<Player>().ToSingleton().CrossContext();
            injectionBinder.Bind<PlayerLevelProgress>().ToSingleton().CrossContext();
            injectionBinder.Bind<PlayerLife>().ToSingleton().CrossContext();
            injectionBinder.Bind<PlayerLifeTimer>().ToSingleton().CrossContext();
            injectionBinder.Bind<PlayerGems>().ToSingleton().CrossContext();
            injectionBinder.Bind<PlayerBoosterAsset>().ToSingleton().CrossContext();
            injectionBinder.Bind<StatsManager>().ToSingleton().CrossContext();
            injectionBinder.Bind<DatabaseManager>().ToSingleton().CrossContext();
            injectionBinder.Bind<RefoundManager>().ToSingleton().CrossContext();
            injectionBinder.Bind<FacebookManager>().ToSingleton().CrossContext();
        }
        // These two commands are bound in every splash context, not only the first.
        injectionBinder.Bind<LoadFriendDataFromServerCommand>().ToSingleton();
        injectionBinder.Bind<LoadSelfDataFromServerCommand>().ToSingleton();
    }

    protected override void postBindings()
    {
        base.postBindings();
    }
}
