using UnityEngine;

/// <summary>
/// The display's logical density as Android reports it: pixels per density-independent pixel
/// (the screen's dpi over the 160 dpi baseline; 1 when the dpi is unknown).
/// </summary>
public static class DisplayMetricsAndroid
{
    private const float BASELINE_DPI = 160f;

    public static float density
    {
        get { return Screen.dpi > 0 ? Screen.dpi / BASELINE_DPI : 1f; }
    }
}
