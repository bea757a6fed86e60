/*
 * Drives a "things to do" carousel button from the shared payload's m_thingsToDo array. There is
 * one page per entry, each page's background image comes from the entry's path, and the navigation
 * id is the URL of the page currently shown. Entries shown as subject pages carry an id and JSON
 * parameters in one comma-separated URL. For those entries a click stores both in the session and
 * then opens the subject pages scene, and other clicks use the base navigation.
 */
using System;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Utils.V2;

namespace CYDAVIK.StudentHomepage.V1
{
    public class ThingsToDoUnitedStatesButtonBehaviour : MultiplyConditionsButtonBehaviour
    {
        private const string SP_DISPLAY_METHOD = "subject_pages";
        private const string SP_NAVIGATE_SCENE = "html5/abc/subject_pages";

        public override bool isPayloadValid
        {
            // Valid only when the payload and its m_thingsToDo array both exist; otherwise the
            // serialized values are used.
            get { return (payload != null) && (payload.m_thingsToDo != null); }
        }

        public override string navigationId
        {
            get
            {
                if ((isPayloadValid) && (view != null))
                {
                    // Uses the carousel's current page as the index, so the id changes as the user
                    // scrolls.
                    var currentPageId = (view as StudentHomepageScrollableButtonView).carouselCurrentPage;
                    return payload.m_thingsToDo[currentPageId].m_navigationUrl;
                }
                else
                {
                    return base.navigationId;
                }
            }
        }

        public override int carouselDotNumber
        {
            get { return (isPayloadValid) ? payload.m_thingsToDo.Length : base.carouselDotNumber; }
        }

        public override string GetBackgroundImageUrl(int index)
        {
            if (isPayloadValid)
            {
                return payload.m_thingsToDo[index].m_imagePath;
            }
            else
            {
                return null;
            }
        }

        protected override void ProcessNavigation()
        {
            var view = this.view as StudentHomepageScrollableButtonView;
            var currentPageId = (view != null) ? view.carouselCurrentPage : -1;
            string url, jsonParams;
            // The subject page route needs a page inside the array, a non-empty navigation id, the
            // "subject_pages" display method and a URL that splits into two parts; if any check
            // fails, the base handler runs.
            if (currentPageId > -1 && isPayloadValid
                && currentPageId < payload.m_thingsToDo.Length && !string.IsNullOrEmpty(navigationId)
                && payload.m_thingsToDo[currentPageId].m_displayMethod == SP_DISPLAY_METHOD
                && SplitUrl(payload.m_thingsToDo[currentPageId].m_navigationUrl, out url, out jsonParams))
            {
                CYDAVIK.Classroom.V1.SessionManager.SetSubjectPageIdAndParams(url, jsonParams);
                Transmitter.instance
                    .Send(new NavigationEventRequestedSC(SP_NAVIGATE_SCENE));
            }
            else
            {
                base.ProcessNavigation();
            }
        }

        private bool SplitUrl(string url, out string id, out string jsonParams)
        {
            // Splits at the first comma only, so commas inside the JSON stay intact; e.g.
            // "page12,{\"a\":1,\"b\":2}" gives id "page12" and params "{\"a\":1,\"b\":2}".
            string[] values = url.Split(new char[] {','}, 2);
            if ((values != null) && (values.Length == 2))
            {
                id = values[0];
                jsonParams = values[1];

                return true;
            }
            else
            {
                // Without a comma both outputs are empty and false is returned.
                id = jsonParams = string.Empty;
                return false;
            }
        }
    }
}
