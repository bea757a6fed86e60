/*
 * Picks an event name for a UI key from the current date and the user's data. Only the keys
 * "Pages/ShoppingPlazaLandingUI" and "ShellUI" have rules: the first maps to a season, the second
 * to a national holiday, and every other key gets "NoEvent". Both rules read the date and the
 * country or hemisphere from UserDataManager.instance and fall back to the local clock when it is
 * null. The object is a lazily created singleton whose only state is the default event name.
 */
using System;
using UnityEngine;

using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.Assets.V2
{
    public class AssetEventSelector
    {
        static AssetEventSelector m_instance = null;

        string defaultEvent = "NoEvent";

        private AssetEventSelector()
        {
        }

        public static AssetEventSelector instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new AssetEventSelector();
                }

                return AssetEventSelector.m_instance;
            }
        }

        public string DetectEvent(string keyName)
        {
            // String == is an ordinal, case-sensitive comparison, so the key must match exactly.
            if (keyName == "Pages/ShoppingPlazaLandingUI")
            {
                return DetectCurrentSeasonForEvent();
            }

            if (keyName == "ShellUI")
            {
                return DetectCurrentNationalHoliday();
            }

            return defaultEvent;
        }

        public string DetectCurrentSeasonForEvent()
        {
            // When UserDataManager.instance is null, the local date is used and the user is
            // treated as being in the northern hemisphere.
            DateTime now = (UserDataManager.instance == null) ? System.DateTime.Now : UserDataManager.instance.GetDate();

            // The months are split into Dec–Feb, Mar–May, Jun–Aug and Sep–Nov, which together
            // cover every month, so the log at the end runs only if these ranges are changed.
            // Summer has no event: July gives "NoEvent" in the north and "Winter" in the south,
            // while January gives "Winter" in the north and "NoEvent" in the south.
            if ((now.Month == 12) | (now.Month <= 2))
            {
                return (UserDataManager.instance != null && UserDataManager.instance.isUserCountrySouthernHemisphere) ? defaultEvent : "Winter";
            }

            if ((now.Month >= 3) & (now.Month <= 5))
            {
                return (UserDataManager.instance != null && UserDataManager.instance.isUserCountrySouthernHemisphere) ? "Autumn" : "Spring";
            }

            if ((now.Month >= 6) & (now.Month <= 8))
            {
                return (UserDataManager.instance != null && UserDataManager.instance.isUserCountrySouthernHemisphere) ? "Winter" : defaultEvent;
            }

            if ((now.Month >= 9) & (now.Month <= 11))
            {
                return (UserDataManager.instance != null && UserDataManager.instance.isUserCountrySouthernHemisphere) ? "Spring" : "Autumn";
            }

            Debug.LogError("If you see this erorr your season detetction is incorrect  so return NoEvent");
            return defaultEvent;
        }

        public string DetectCurrentNationalHoliday()
        {
            DateTime checkTime = (UserDataManager.instance == null) ? System.DateTime.Now : UserDataManager.instance.GetDate();

            // When UserDataManager.instance is null, no country is known and only the non-CN
            // check applies.
            if (UserDataManager.instance == null || UserDataManager.instance.country != "CN")
            {
                // This check runs first, so US users also get "NewYear" on January 1 and 2; only
                // CN users skip it.
                if (checkTime.Month == 1)
                {
                    if ((checkTime.Day == 1) | (checkTime.Day == 2))
                        return "NewYear";
                }
            }

            if (UserDataManager.instance != null && UserDataManager.instance.country == "CN")
            {
                if (checkTime.Month == 2 && checkTime.Day == 8)
                {
                    return "ChineseNewYear";
                }
            }

            if (UserDataManager.instance != null && UserDataManager.instance.country == "US")
            {
                if (checkTime.Month == 5 && checkTime.Day == 5)
                {
                    return "CincoDeMayo";
                }

                if (checkTime.Month == 7 && checkTime.Day == 4)
                {
                    return "4thOfJuly";
                }
            }

            // This literal has the same value as defaultEvent.
            return "NoEvent";
        }
    }
}
