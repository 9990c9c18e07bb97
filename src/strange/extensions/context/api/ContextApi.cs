/*
 * Context keys, events, errors and startup flags, plus a view that holds its context.
 */
namespace strange.extensions.context.api {
  public enum ContextEvent {
    START = 0,
  }

  public enum ContextExceptionType {
    NO_CONTEXT_VIEW = 0,
    NO_MEDIATION_BINDER = 1,
  }

  public enum ContextKeys {
    CONTEXT = 0,
    CONTEXT_VIEW = 1,
    CONTEXT_DISPATCHER = 2,
    CROSS_CONTEXT_DISPATCHER = 3,
  }

  /// <summary>
  /// AUTOMATIC is 0, meaning no flags are set; both manual flags together make 3.
  /// </summary>
  [System.Flags]
  public enum ContextStartupFlags {
    AUTOMATIC = 0,
    MANUAL_MAPPING = 1,
    MANUAL_LAUNCH = 2,
  }

  public interface IContextView : strange.extensions.mediation.api.IView {
    IContext context { get; set; }
  }
}
