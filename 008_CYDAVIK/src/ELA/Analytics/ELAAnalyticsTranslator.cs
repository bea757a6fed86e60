/*
 * Normalises analytics page-area strings for native and html5 pages by removing member prefixes
 * and adding the correct one.
 */
using CYDAVIK.Analytics.V1;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ELA.Analytics
{
    public class ELAAnalyticsTranslator : AnalyticsTranslator
    {
        /// <summary>
        /// Removes "native non-member::" wherever it appears and a leading "native member::", then
        /// makes sure the result starts with "native". For example, "native member::home" becomes
        /// "native home", and null becomes "native ".
        /// </summary>
        protected override string GetNativePageArea()
        {
            string tempText = m_pageArea ?? string.Empty;

            if (tempText != null && tempText.Contains("native non-member::"))
            {
                tempText = tempText.Replace("native non-member::", string.Empty);
            }

            if (tempText.StartsWith("native member::"))
            {
                tempText = tempText.Replace("native member::", string.Empty);
            }

            if (tempText.StartsWith("native"))
            {
                return tempText;
            }
            
            return "native " + tempText;
        }

        /// <summary>
        /// Keeps the text after the last "native" plus one more character, so "native home" gives
        /// "html5 member::home".
        /// </summary>
        protected override string GetWebviewPageArea()
        {
            string tempText = m_pageArea ?? string.Empty;

            if (tempText.Contains("native"))
            {
                var nativeLastIndex = m_pageArea.LastIndexOf("native") + 6;
                tempText = m_pageArea.Substring(nativeLastIndex + 1);
            }

            return ("html5 member::" + tempText).Trim();
        }

        /// <summary>
        /// Strips "native member::" from the area set by the base class.
        /// </summary>
        protected override void SetAreaAndPageInfoForPayload(BaseEventLogPayload eventLogObject)
        {
            base.SetAreaAndPageInfoForPayload(eventLogObject);

            if (eventLogObject.m_area.Contains("native member::"))
            {
                eventLogObject.m_area = eventLogObject.m_area.Replace("native member::", string.Empty);
            }
        }
    }
}
