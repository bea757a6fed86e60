/*
 * GetAspect divides the long side by the short one, so it works in either orientation.
 * GetAspectRatio sorts the result into four bands with a 0.02 tolerance.
 */
using UnityEngine;

/// <summary>
/// Sorts the screen's long-to-short side ratio around the 16:9 layout the UI is designed for.
/// </summary>
public static class CanvasScaleInfo
{
    public enum Ratio
    {
        LT_16_9,
        EQ_16_9,
        GT_16_9,
        GT_19_9
    }

    private const float RATIO_16_9 = 16f / 9f;
    private const float RATIO_19_9 = 19f / 9f;
    private const float EPSILON = 0.02f;

    public static float GetAspect()
    {
        float longSide = Mathf.Max(Screen.width, Screen.height);
        // Max with 1 avoids dividing by zero when a size reads 0.
        float shortSide = Mathf.Max(1f, Mathf.Min(Screen.width, Screen.height));
        return longSide / shortSide;
    }

    public static Ratio GetAspectRatio()
    {
        float aspect = GetAspect();
        if (aspect < RATIO_16_9 - EPSILON)
        {
            return Ratio.LT_16_9;
        }
        if (aspect <= RATIO_16_9 + EPSILON)
        {
            return Ratio.EQ_16_9;
        }
        // 1920x1080 gives 1.778, which is EQ_16_9. 2340x1080 gives 2.167, at least 19/9 - 0.02 =
        // 2.091, so it is GT_19_9.
        return aspect < RATIO_19_9 - EPSILON ? Ratio.GT_16_9 : Ratio.GT_19_9;
    }
}
