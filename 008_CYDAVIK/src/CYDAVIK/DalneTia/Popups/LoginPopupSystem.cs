/*
 * Decides which popup to show after login on the student home scene. It registers itself as the
 * static instance in Start and listens for session-validation and resource-enumerate commands;
 * each resource-enumerate command replaces the stored map. ValidatePopup reads the user's popup
 * value, parses it in upper case as a PopupType, and then opens a window, sends a message or
 * navigation command, or, for types without their own case and for values that fail to parse,
 * looks the raw value up under POPUP_KEY_MAPS and navigates to its target. The just-for-me message
 * is shown at most once per member id while this component lives.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    public class LoginPopupSystem : MonoBehaviour
    {
        /// <summary>
        /// Replaced wholesale by each ResourceEnumerateSC; only its POPUP_KEY_MAPS entry is read,
        /// and that entry must be a JObject to be used.
        /// </summary>
        private Dictionary<string, object> m_maps = new Dictionary<string, object>();

        /// <summary>
        /// Member ids that have already seen the just-for-me message; held in memory only, so the
        /// set starts empty whenever the component is created.
        /// </summary>
        private HashSet<string> m_userSeenJustForMe = new HashSet<string>();

        /// <summary>
        /// Set in Start, so it stays null until this component's first frame.
        /// </summary>
        public static LoginPopupSystem instance { get; private set; }

        private void Start()
        {
            instance = this;
            Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
            Transmitter.instance.AddListener<ValidatedSessionSC>(HandleSC);
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
            Transmitter.instance.RemoveListener<ValidatedSessionSC>(HandleSC);
        }

        public void HandleSC(ValidatedSessionSC command)
        {
            // Popups are considered only when the current scene is StudentHomepageMain; a null or
            // empty scene name returns without any check.
            if (!string.IsNullOrEmpty(SceneLoader.instance.currentSceneName)
                && SceneLoader.instance.currentSceneName.Equals("StudentHomepageMain"))
            {
                ValidatePopup();
            }
        }

        public void HandleSC(LoginSuccessSC command)
        {
            if (SceneLoader.instance.currentSceneName.Equals("StudentHomepageMain"))
            {
                ValidatePopup();
            }
        }

        public void ValidatePopup()
        {
            if (string.IsNullOrEmpty(UserData.UserDataManager.instance.GetUserPopupValue()))
            {
                UnityEngine.Debug.Log("UserPopupValue is empty in UserDataManager");
                return;
            }
            // A value that does not parse stays FALSE, which has no case of its own, so an unknown
            // key goes to the endpoint map.
            PopupType type = PopupType.FALSE;
            try
            {
                // The value is upper-cased before parsing, so message_popup_rate and
                // MESSAGE_POPUP_RATE both give MESSAGE_POPUP_RATE; Enum.Parse also accepts numeric
                // strings.
                type = (PopupType)Enum.Parse(typeof(PopupType), UserData.UserDataManager.instance.GetUserPopupValue().ToUpper());
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                UnityEngine.Debug.Log(UserData.UserDataManager.instance.GetUserPopupValue() + " Login Popup does not have a Unity solution");
            }

            // Read before the switch, though only the just-for-me case uses it.
            string currentUserMemberId = UserData.UserDataManager.MemberId;
            switch (type)
            {
                // Feedback and welcome-back are recognised but do nothing, so they never reach the
                // endpoint lookup.
                case PopupType.MESSAGE_POPUP_FEEDBACK:
                    break;
                case PopupType.MESSAGE_POPUP_RATE:
                    WindowsManager.instance.OpenRateApp();
                    break;
                case PopupType.MESSAGE_POPUP_WELCOME_BACK:
                    break;
                case PopupType.POPUP_CN_PATH_UPGRADE:
                    AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@cnLevelSelect:openPopup:auto"));
                    WindowsManager.instance.OpenLevelSelection();
                    break;
                case PopupType.CN_PATH_UPGRADE_LEVEL1:
                    WindowsManager.instance.OpenLevelAnnouncement();
                    break;
                case PopupType.CN_PATH_UPGRADE_LEVEL2:
                    WindowsManager.instance.OpenLevelAnnouncementCertified();
                    break;
                case PopupType.MESSAGE_JUST_FOR_ME:
                    // An empty member id shows nothing, and the id is recorded only after the
                    // message has been sent.
                    if (!string.IsNullOrEmpty(currentUserMemberId))
                    {
                        if (!m_userSeenJustForMe.Contains(currentUserMemberId))
                        {
                            // The single audio entry is built from the enum name, giving
                            // /Popup/MESSAGE_JUST_FOR_ME.mp3.
                            List<object> audioMessages = new List<object>
                            {
                                string.Format("/Popup/{0}.mp3", PopupType.MESSAGE_JUST_FOR_ME),
                            };
                            Transmitter.instance.Send(new ShowMessageSC("AnnouncementPopup", typeof(CloseButtonPopup), audioMessages, false));
                            m_userSeenJustForMe.Add(currentUserMemberId);
                        }
                    }
                    break;
                case PopupType.MESSAGE_POPUP_SHOPPING_PROMO:
                    WindowsManager.instance.OpenAnnouncement(AnnouncementType.STANDARD,
                                                             "/html5/abc/sitemap/shopplaza", 
                                                             "shopping_plaza_audio", 
                                                             "check_out_whats_new_shopping",
                                                             "go_shopping");
                    break;
                case PopupType.HOLIDAY:
                    HandleHolidayOverlay();
                    break;
                default:
                    // Reached for enum values with no case of their own and for values that fail
                    // to parse, which stay FALSE.
                    GetPopupFromEndpoint(UserData.UserDataManager.instance.GetUserPopupValue());
                    break;
            }
        }

        /// <summary>
        /// Scans the map's properties for a name equal to the raw, not upper-cased key and sends
        /// the first match's value as a navigation target; with no map, a map that is not a
        /// JObject, or no match, nothing happens.
        /// </summary>
        private void GetPopupFromEndpoint(string p_key)
        {
            object popupKeyMaps;
            if (m_maps != null && m_maps.TryGetValue("POPUP_KEY_MAPS", out popupKeyMaps))
            {
                JObject allMaps = popupKeyMaps as JObject;
                if (allMaps != null)
                {
                    foreach (JProperty post in allMaps.Properties())
                    {
                        string tempKey = post.Name;
                        JToken targetIntent = post.Value;
                        // The comparison is ordinal and case-sensitive, unlike the enum parse.
                        if (p_key == tempKey)
                        {
                            Transmitter.instance.Send(new NavigationEventRequestedSC(targetIntent.ToString()));
                            break;
                        }
                    }
                }
            }
        }

        public void HandleSC(ResourceEnumerateSC command)
        {
            // This can set m_maps to null; GetPopupFromEndpoint checks for that.
            m_maps = command.resourceLayout;
        }

        private void HandleHolidayOverlay()
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC("HolidayCard"));
        }
    }
}
