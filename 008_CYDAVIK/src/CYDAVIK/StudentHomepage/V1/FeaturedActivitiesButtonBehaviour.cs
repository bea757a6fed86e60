/*
 * A homepage button for featured activities, driven by payload.m_featuredInfo. Init hides it when
 * the just-for-me button is shown, outside the US, or when ShouldShow rejects the user. Otherwise
 * it initializes the base button, loads the first featured activity's icon as its background and
 * links to an activity group. When the payload holds featured activities, the navigation id,
 * pending id, parameters and ticket text come from that first activity; otherwise the base values
 * apply. Without a valid payload, a click opens a category popup filled from a bundled resource.
 */
using System.Collections.Generic;

using UnityEngine;

using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;

using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

using CYDAVIK.Classroom.V1;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.StudentHomepage.V1
{
    public class FeaturedActivitiesButtonBehaviour : StudentHomepageButtonBehaviour
    {
        public override bool isPayloadValid
        {
            get
            {
                return (payload != null && payload.m_featuredInfo.m_featuredActivities != null && payload.m_featuredInfo.m_featuredActivities.Count > 0);
            }
        }

        public override string ticketText
        {
            get
            {
                // Example: 25 prize points give "+25". Zero points or an invalid payload fall back
                // to the base text.
                return isPayloadValid && payload.m_featuredInfo.m_prizePoints > 0 ? "+" + payload.m_featuredInfo.m_prizePoints : base.ticketText;
            }
        }

        public override string navPendingId
        {
            get
            {
                if (isPayloadValid)
                {
                    // This member and the others all use the first element of the Values
                    // collection, so the chosen activity depends on that collection's enumeration
                    // order.
                    StudentHomepageFeaturedActivityInfo featuredActivity = (new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values))[0];
                    return featuredActivity.m_id.ToString();
                }
                return base.navPendingId;
            }
        }

        public override string jsonParams
        {
            get
            {
                if (isPayloadValid)
                {
                    StudentHomepageFeaturedActivityInfo featuredActivity = (new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values))[0];
                    // Wraps the id in a one-element JSON array; for example, id 42 gives "[42]".
                    return "[" + featuredActivity.m_id.ToString() + "]";
                }
                return base.jsonParams;
            }
        }

        public override string groupActivityName
        {
            get
            {
                return "Featured Activities";
            }
        }

        public override string navigationId
        {
            get
            {
                if (isPayloadValid)
                {
                    return (new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values))[0].m_navigationUrl;
                }
                return base.navigationId;
            }
        }

        public override void Init(MarketLocation location)
        {
            // This is checked first, so a visible just-for-me button hides this one whatever the
            // market or level.
            if (payload.m_justForMeInfo != null && payload.m_justForMeInfo.show_button)
            {
                SetActiveSelf(false);
            }
            else if (location != MarketLocation.US || !ShouldShow())
            {
                SetActiveSelf(false);
            }
            else
            {
                SetActiveSelf(true);
                base.Init(location);
                if (isPayloadValid)
                {
                    StudentHomepageFeaturedActivityInfo featuredActivity = (new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values))[0];
                    StartDownloadBackgroundImage(featuredActivity.m_iconUrl, m_backgroundImage);
                }

                m_propetries.m_linkType = LinkType.ACTIVITY_GROUP;
            }
        }

        protected override void ProcessNavigation()
        {
            Debug.Log("ProcessNavigation ==> ");
            if (isPayloadValid)
            {
                base.ProcessNavigation();
            }
            else if (!m_activityGroupPopup)
            {
                StudentHomepage studentHomepage = GetComponentInParent<StudentHomepage>();
                m_activityGroupPopup = CategoryPopUp.Create(studentHomepage.transform);

                // Loads the TextAsset named TestPayload from Resources and deserializes it into
                // the same response type the popup initializer takes.
                var defaultPayload = Resources.Load("TestPayload", typeof(TextAsset)) as TextAsset;
                var jsonPayload = JsonConvert.DeserializeObject<CYDAVIKWebServicesResponse<ActivityGroupInfoPayload>>(defaultPayload.ToString());
                OnGroupInfoRequestComplete(jsonPayload);
            }
            Debug.Log("<== ProcessNavigation");
        }

        protected void OnGroupInfoRequestComplete(CYDAVIKWebServicesResponse<ActivityGroupInfoPayload> jsonPayload)
        {
            var response = jsonPayload;
            var defaultHeaderString = "headerText";
            StartCoroutine(m_activityGroupPopup.Initialize(response.m_payload, defaultHeaderString));
        }

        private bool ShouldShow()
        {
            var iUserDataManager = CYDAVIK.DalneTia.UserData.UserDataManager.instance;
            if (iUserDataManager == null)
            {
                Debug.LogWarning("No instance of UserDataManager");
                return false;
            }

            var studentAccount = iUserDataManager.GetCurrentUser();
            if (studentAccount == null)
            {
                Debug.LogWarning("AccountData has not been set");
                return false;
            }

            if (studentAccount.m_pathInfo == null)
            {
                Debug.LogWarning("Account has no path info");
                return false;
            }

            // In the US the user needs a path level above 6 (level 7 shows the button, level 6
            // does not), unless AppData.Store is the store checked below, where it always shows.
            // Other markets pass here, though Init already hides them.
            if (MarketAndLanguage.GetMarketLocation() == MarketLocation.US)
            {
                if (AppData.Store == StoreInfo.AMAZON)
                {
                    return true;
                }

                return studentAccount.m_pathInfo.m_level > 6;
            }
            else
            {
                return true;
            }
        }
    }
}
