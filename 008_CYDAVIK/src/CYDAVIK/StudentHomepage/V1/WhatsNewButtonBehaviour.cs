/*
 * Drives a "what's new" carousel button from the shared payload. Each page corresponds to an entry
 * in m_newsIds, and the id's string form is the key used to find that page's record in
 * m_newsInfoRecords. From the record of the page currently shown, the button takes its navigation
 * link, and for activity group links it also takes the activity id as JSON parameters and the
 * title as the group name. Missing records or an invalid payload fall back to the serialized
 * values.
 */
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
    public class WhatsNewButtonBehaviour : MultiplyConditionsButtonBehaviour
    {
        public override string navigationId
        {
            get
            {
                if (isPayloadValid && (view != null))
                {
                    // Converts the current page's news id to a string to use as the record key;
                    // e.g. id 42 gives the key "42".
                    var key = payload.m_whatsNewInfo.m_newsIds[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].ToString();

                    StudentHomepageNewsInfo whatsNewInfo;

                    if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(key, out whatsNewInfo))
                    {
                        return whatsNewInfo.m_link;
                    }
                }

                return base.navigationId;
            }
        }

        public override string jsonParams
        {
            get
            {
                // linkType is ACTIVITY_GROUP when the current link contains "/curricgroup", and
                // only then is the activity id wrapped in brackets as parameters, e.g. 42 gives
                // "[42]".
                if (linkType == LinkType.ACTIVITY_GROUP)
                {
                    var key = payload.m_whatsNewInfo.m_newsIds[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].ToString();

                    StudentHomepageNewsInfo whatsNewInfo;

                    if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(key, out whatsNewInfo))
                    {
                        return string.Format("[{0}]", whatsNewInfo.m_activityId);
                    }
                }

                return base.jsonParams;
            }
        }

        public override string groupActivityName
        {
            get
            {
                if (linkType == LinkType.ACTIVITY_GROUP)
                {
                    var key = payload.m_whatsNewInfo.m_newsIds[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].ToString();

                    StudentHomepageNewsInfo whatsNewInfo;

                    if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(key, out whatsNewInfo))
                    {
                        // The news title becomes the popup's group name.
                        return whatsNewInfo.m_title;
                    }
                }

                return base.groupActivityName;
            }
        }

        public override bool isPayloadValid
        {
            get {

                // Needs at least one news id and a records dictionary; an empty id list counts as
                // invalid.
                return (payload != null)

                       && (payload.m_whatsNewInfo.m_newsIds != null)
                       && (payload.m_whatsNewInfo.m_newsIds.Length > 0)
                       && (payload.m_whatsNewInfo.m_newsInfoRecords != null);
            }
        }

        public override int carouselDotNumber
        {
            // One carousel page per news id, e.g. 4 ids give 4 pages.
            get { return (isPayloadValid) ? payload.m_whatsNewInfo.m_newsIds.Length : base.carouselDotNumber; }
        }

        public override string GetBackgroundImageUrl(int index)
        {
            if (isPayloadValid)
            {
                var key = payload.m_whatsNewInfo.m_newsIds[index].ToString();

                StudentHomepageNewsInfo whatsNewInfo;

                if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(key, out whatsNewInfo))
                {
                    // Returns null when no record matches the key, and Init then uses the
                    // serialized background for that page.
                    return whatsNewInfo.m_htmlImage;
                }
            }

            return null;
        }
    }
}
