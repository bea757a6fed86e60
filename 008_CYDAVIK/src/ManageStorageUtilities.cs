/*
 * Converts between byte counts, megabytes and the 0–1 storage slider position. On iPhone a
 * megabyte is 1,000,000 bytes; elsewhere it is 1,048,576. The slider maps linearly from 50 to 3001
 * MB. The position saved under "UserSavedLimit" sets the download limit, and anything above 3000
 * counts as unlimited.
 */
using UnityEngine;

public class ManageStorageUtilities : MonoBehaviour
{
    public const int MIN_MB = 50;
    public const int MAX_MB = 3000;

    /// <summary>
    /// Through ConvertFromSliderToSize, this position gives 50 + 0.050830226 × 2951 ≈ 200 MB.
    /// </summary>
    public const float DEFAULT_LIMIT_PERCENTAGE = 0.050830226f;

    public static float GetSizeInMB(long size)
    {
        float value;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            value = size / 1000000f;
        }
        else
        {
            value = size / (1024f * 1024f);
        }
        return value;
    }

    public static string GetSizeInMBString(long size, bool useDecimals)
    {
        if (useDecimals)
        {
            float value;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                value = size / 1000000f;
            }
            else
            {
                value = size / (1024f * 1024f);
            }
            return value.ToString("0.00") + " MB";
        }

        long megabytes;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Integer division truncates: 1,500,000 bytes gives "1 MB" on iPhone.
            megabytes = size / 1000000;
        }
        else
        {
            megabytes = size / (1024 * 1024);
        }
        return megabytes.ToString() + " MB";
    }

    public static float ConvertFromSliderToSize(float t)
    {
        // Mathf.Lerp clamps t to 0–1. The extra 1 makes t = 1 give 3001, which is the only range
        // above MAX_MB and marks unlimited.
        return Mathf.Lerp(MIN_MB, MAX_MB + 1, t);
    }

    /// <summary>
    /// returns -1 if unlimited (MAX_MB)
    /// </summary>
    public static float GetDownloadSpaceLimit()
    {
        float percent = PlayerPrefs.GetFloat("UserSavedLimit", DEFAULT_LIMIT_PERCENTAGE);
        float spaceLimit = ConvertFromSliderToSize(percent);
        // Returns -1 when the saved position is at or near t = 1.
        if (spaceLimit > MAX_MB)
        {
            return -1;
        }

        return spaceLimit;
    }

    public static long ConvertFromMegaBytesToBytes(float mb)
    {
        long bytes;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The cast truncates any fractional byte.
            bytes = (long)(mb * 1000000);
        }
        else
        {
            bytes = (long)(mb * 1048576);
        }
        return bytes;
    }
}
