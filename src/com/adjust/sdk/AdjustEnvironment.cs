/*
 * Sandbox is 0, so default(AdjustEnvironment) selects Sandbox.
 */
namespace com.adjust.sdk {
  public enum AdjustEnvironment {
    Sandbox = 0,
    Production = 1,
  }
}
