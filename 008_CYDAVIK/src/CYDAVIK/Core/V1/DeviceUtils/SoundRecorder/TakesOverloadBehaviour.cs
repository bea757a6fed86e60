/*
 * Options for takes overload: replace the first take, or stop the session.
 */
namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder {
  public enum TakesOverloadBehaviour {
    REPLACE_FIRST,
    STOP_SESSION
  }
}
