#if UNITY_IOS && !UNITY_EDITOR
using System.Runtime.InteropServices;
#endif

/// <summary>
/// Calls into the app's iOS plug-in; on other platforms the calls do nothing.
/// </summary>
public static class UtilsIOS
{
#if UNITY_IOS && !UNITY_EDITOR
    [DllImport("__Internal")]
    private static extern void _IgnoreMuteSwitch();
#endif

    /// <summary>
    /// Lets the app's sound play while the device's mute switch is on.
    /// </summary>
    public static void IgnoreMuteSwitch()
    {
#if UNITY_IOS && !UNITY_EDITOR
        _IgnoreMuteSwitch();
#endif
    }
}
