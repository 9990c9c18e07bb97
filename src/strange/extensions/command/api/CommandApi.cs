/*
 * Command-binder errors and keys, plus an interface exposing typed command pools and a pooling
 * switch.
 */
namespace strange.extensions.command.api {
  public enum CommandExceptionType {
    NULL_BINDING = 0,
    BAD_CONSTRUCTOR = 1,
  }

  public enum CommandKeys {
    COMMAND_POOL = 0,
  }

  public interface IPooledCommandBinder {
    strange.extensions.pool.impl.Pool<T> GetPool<T>();
    bool usePooling { get; set; }
  }
}
