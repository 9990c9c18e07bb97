// Small working replacement for StrangeIoC: the command binder types SplashContext binds, and the api types the game's imports and src/strange/** name.
namespace strange.extensions.command.api
{
	public interface ICommandBinder { }
}

namespace strange.extensions.command.impl
{
	using strange.extensions.command.api;

	// Bound as ICommandBinder by every MVCSContext; the game maps no commands through it.
	public class CommandBinder : ICommandBinder { }

	public class SignalCommandBinder : CommandBinder { }
}

namespace strange.extensions.dispatcher.eventdispatcher.api
{
	public interface IEventDispatcher : strange.extensions.dispatcher.api.IDispatcher { }
}

// The game imports these namespaces without using a type from them.
namespace strange.extensions.signal.api { }
namespace strange.extensions.signal.impl { }
namespace strange.extensions.promise.api { }
