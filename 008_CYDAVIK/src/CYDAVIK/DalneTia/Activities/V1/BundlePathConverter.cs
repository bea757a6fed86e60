/*
 * Builds local file URLs for bundles shipped with the app. The static constructor maps each
 * BundleType to a short folder name, and GetUrlToBundle joins a platform scheme prefix,
 * Application.dataPath, a platform asset folder, that type folder, a cid or ui folder and a
 * platform folder.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Activities.V1
{
public static class BundlePathConverter
{
    public enum BundleType
    {
        ACTIVITY_DOT_TO_DOT,
        ACTIVITY_PAINT_BY,
        ACTIVITY_FREE_DRAW,
        ACTIVITY_COLORING_PAGES,
        ACTIVITY_FIND_IT,
        PUZZLES_JIGSAW,
        PUZZLES_COTOUT,
        COMMON
    }

    public static Dictionary<BundleType, string> bundleMap;

    /// <summary>
    /// All eight enum values are added here, so an enum lookup only fails if the public map is
    /// changed.
    /// </summary>
    static BundlePathConverter()
    {
        bundleMap = new Dictionary<BundleType, string>();
        bundleMap.Add(BundleType.ACTIVITY_DOT_TO_DOT, "dd/");
        bundleMap.Add(BundleType.ACTIVITY_PAINT_BY, "pb/");
        bundleMap.Add(BundleType.ACTIVITY_FREE_DRAW, "fd/");
        bundleMap.Add(BundleType.ACTIVITY_COLORING_PAGES, "cp/");
        bundleMap.Add(BundleType.ACTIVITY_FIND_IT, "fi/");
        bundleMap.Add(BundleType.PUZZLES_COTOUT,  "pc/");
        bundleMap.Add(BundleType.PUZZLES_JIGSAW,  "pj/");
        bundleMap.Add(BundleType.COMMON, "cm/");
    }

    public static string GetUrlToBundle(string bundleName, BundleType bundleType, bool isCID = false)
    {
        string filePath = string.Empty;
        // Android needs the jar scheme because its assets live inside the package.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            filePath = "file://";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            filePath = "jar:file://";
        }
        else
        {
            filePath = "file://";
        }

        string loc = Application.platform == RuntimePlatform.Android ? "!/assets/" : "/StreamingAssets/";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            loc = "/Raw/";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            loc = "!/assets/";
        }
        else
        {
            loc = "/StreamingAssets/";
        }

        string cidFolder = isCID ? "cid/" : "ui/";
        // Every platform other than iPhone, desktop included, gets the android folder.
        string platformFolder = Application.platform == RuntimePlatform.IPhonePlayer ? "ios/" : "android/";

        string folderName = bundleMap[bundleType];

        string path = filePath + Application.dataPath + loc + "bundles/" + folderName + cidFolder + platformFolder + bundleName.ToLower() + ".sdpi";
        Debug.Log(path);
        return path;
    }
}
}
