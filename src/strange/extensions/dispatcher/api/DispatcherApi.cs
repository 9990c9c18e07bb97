/*
 * Dispatch contracts: a dispatcher sends an event with or without data, and a provider keeps
 * triggerables whose Trigger calls return bool.
 */
namespace strange.extensions.dispatcher.api {
  public enum DispatcherExceptionType {
    NULL_FACTORY = 0,
    ILLEGAL_CALLBACK_HANDLER = 1,
  }

  public interface IDispatcher {
    void Dispatch(object eventType);
    void Dispatch(object eventType, object data);
  }

  public interface ITriggerProvider {
    void AddTriggerable(ITriggerable target);
    void RemoveTriggerable(ITriggerable target);
    int Triggerables { get; }
  }

  public interface ITriggerable {
    bool Trigger<T>(object data);
    bool Trigger(object key, object data);
  }
}
