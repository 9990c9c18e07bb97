/*
 * Event dispatcher contracts: a callback with no arguments, a callback taking an IEvent, and the
 * event itself, whose type, target and data are all settable.
 */
namespace strange.extensions.dispatcher.eventdispatcher.api {
  public delegate void EmptyCallback();

  public delegate void EventCallback(IEvent payload);

  public enum EventCallbackType {
    NO_ARGUMENTS = 0,
    ONE_ARGUMENT = 1,
    NOT_FOUND = 2,
  }

  public enum EventDispatcherExceptionType {
    EVENT_KEY_NULL = 0,
    EVENT_TYPE_MISMATCH = 1,
    TARGET_INVOCATION = 2,
  }

  public interface IEvent {
    object type { get; set; }
    IEventDispatcher target { get; set; }
    object data { get; set; }
  }
}
