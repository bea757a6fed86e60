/*
 * Holds the endpoint names for app enumeration, a fixed list of five app identifiers, and an
 * extension that turns a StoreInfo value into a short lowercase store token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.V1.AppData;
using UnityEngine;

public static class EnumerateAppsUtils
{
    public const string ENUMERATE_APPS_ENDPOINT = "constellation_app_enumerate_apps";
    public const string GET_APP_INFO = "constellation_app_get_app_info";

    public const string ABCMOUSE = "cydavik.abcmouse.com";
    public const string MASTERING_MATH = "cydavik.masteringmath.com";
    public const string MUSIC_VIDEOS = "cydavik.musicvideos.com";
    public const string ZOO = "cydavik.zoo.com";
    public const string LANGUAGE_ARTS = "cydavik.lala.com";

    /// <summary>
    /// The list is checked with exact, case-sensitive matching by IsStringInAppList.
    /// </summary>
    public static readonly List<string> APPARRAY = new List<string>() {
        ABCMOUSE,
        MASTERING_MATH,
        MUSIC_VIDEOS,
        ZOO,
        LANGUAGE_ARTS
    };

    /// <summary>
    /// Returns true only for an exact match in APPARRAY; a null or differently cased identifier
    /// gives false.
    /// </summary>
    public static bool IsStringInAppList(string stringToCheck)
    {
        if (APPARRAY.Contains(stringToCheck))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Regional variants of a store collapse to one token, so StoreInfo.IOS_JP and StoreInfo.IOS_US
    /// both give "ios". Any value not listed returns an empty string rather than throwing.
    /// </summary>
    public static string StringForAppsEnumerate (this StoreInfo storeInfo)
    {
        switch(storeInfo)
        {
            case StoreInfo.AMAZON:
            case StoreInfo.AMAZON_JP:
            case StoreInfo.AMAZON_TW:
                return "amazon";
            case StoreInfo.BAIDU_CN:
                return "baidu";
            case StoreInfo.GOOGLE:
            case StoreInfo.GOOGLE_JP:
            case StoreInfo.GOOGLE_TW:
                return "google";
            case StoreInfo.SAMSUNG:
            case StoreInfo.SAMSUNG_JP:
            case StoreInfo.SAMSUNG_TW:
                return "samsung";
            case StoreInfo.STORE360_CN:
                return "360";
            case StoreInfo.TENCENT_CN:
                return "tencent";
            case StoreInfo.WANDOUJIA_CN:
                return "wandoujia";
            case StoreInfo.XIAOMI_CN:
                return "xiaomi";
            case StoreInfo.IOS_US:
            case StoreInfo.IOS_CN:
            case StoreInfo.IOS_TW:
            case StoreInfo.IOS_JP:
                return "ios";
            default:
                return string.Empty;
        }
    } // StringForAppsEnumerate


} // EnumerateAppsUtils
