/*
 * Receives kill-switch data through the Transmitter, keeps the prompts that match this app, OS and
 * API version, and asks for them to be shown as popups. Informative prompts are kept by
 * identifier, with display counts and last display times saved as JSON in PlayerPrefs so limits
 * survive restarts. The first matching restrictive prompt is shown at once and kept in memory for
 * the session. After each handled navigation, DisplayNextPrompt shows the kept restrictive prompt
 * again, or else the first informative prompt that is due. Popup buttons come back through
 * PromptCallback, which logs analytics and either opens the store page behind an age gate or moves
 * on to the next prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Killswitch
{
    public class KillSwitch : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is the view event for the restrictive prompt and index 1 the one for the
        /// informative prompt; SendRestrictiveAnalytics and SendInformativeAnalytics pick them by
        /// that position, so the order must stay.
        /// </summary>
        private static readonly List<ViewAnalyticsEvent> ViewAnalyticsEventList = new List<ViewAnalyticsEvent>()
        {
            new ViewAnalyticsEvent(
                "native member::native system message::native restrictive::native PurebredMobile5.0",
                "native member::native restrictive kill switch",
                "native member::native system message::native restrictive::native PurebredMobile5.0", true),
            new ViewAnalyticsEvent(
                "native member::native system message::native informative::native PurebredMobile5.0",
                "native member::native informative kill switch",
                "native member::native system message::native informative::native PurebredMobile5.0", true)
        };
        /// <summary>
        /// These texts are both the button labels and the values PromptCallback switches on, so
        /// changing a label also changes which case a press of that button reaches.
        /// </summary>
        public const string INFORMATIVE_CANCEL_TEXT = "Remind Me Later";
        public const string INFORMATIVE_STORE_TEXT = "Download";
        public const string RESTRICTIVE_BUTTON_TEXT = "Update";
        /// <summary>
        /// PlayerPrefs key under which StorePromptData writes and LoadPromptData reads the JSON of
        /// the informative prompts.
        /// </summary>
        public static string PROMPT_STORE_KEY = "Killswitch_Prompts";

        /// <summary>
        /// Set to true once a restrictive prompt has been shown; nothing in this class sets it back
        /// to false.
        /// </summary>
        public static bool hasRestrictive = false;

        /// <summary>
        /// Kept so DisplayNextPrompt can show the restrictive popup again after every navigation;
        /// while it is set, informative prompts are not shown.
        /// </summary>
        private static KillSwitchPromptData m_restrictivePrompt;

        /// <summary>
        /// Informative prompts keyed by identifier; LoadPromptData replaces this whole object when
        /// saved data exists.
        /// </summary>
        private static InformativePromptPayload m_infoPrompts = new InformativePromptPayload();
        /// <summary>
        /// Holds the key of a prompt that reached its display limit, so it can be removed after the
        /// loop, since removing from a Dictionary during its foreach throws.
        /// </summary>
        private static string m_promptToRemove;
        private static List<string> m_buttonNames = new List<string>();

        public static KillSwitch instance { get; private set; }

        /// <summary>
        /// A newer instance wins: the older instance's GameObject is destroyed, which runs its
        /// OnDestroy, and this one becomes the persistent instance.
        /// </summary>
        private void Awake()
        {
            if (instance != null)
            {
                Destroy(instance.gameObject);
            }

            instance = this;
            DontDestroyOnLoad(gameObject);

            // Saved counts are loaded before the listeners are added, so kill-switch data arriving
            // later merges into them instead of being overwritten by a load.
            LoadPromptData();
            Transmitter.instance.AddListener<KillSwitchSC>(HandleSC);
            Transmitter.instance.AddListener<NavigationEventHandledSC>(HandleSC);
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<KillSwitchSC>(HandleSC);
            Transmitter.instance.RemoveListener<NavigationEventHandledSC>(HandleSC);
        }

        /// <summary>
        /// Each move to a page (after it closed every window) shows the stored restrictive prompt
        /// again, or the informative prompt that is due. The post-login updater moves on by
        /// itself, which would close the prompt unseen.
        /// </summary>
        public void HandleSC(NavigationEventHandledSC command)
        {
            // If the map has no updater entry, updater stays null and any non-null scene counts as
            // different, so a prompt is shown.
            string updater;
            MWSDataCache.m_locationMap.TryGetValue("LOCATION_UPDATER_AFTER_LOGIN", out updater);
            if (command.scene != updater)
                DisplayNextPrompt();
        }

        public static void DisplayNextPrompt()
        {
            Debug.Log("DisplayNextPrompt");
            // The restrictive prompt takes priority; informative prompts are only considered when
            // none is kept.
            if (m_restrictivePrompt != null)
            {
                SendRestrictiveAnalytics();
                Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC(
                    m_restrictivePrompt.m_message, m_restrictivePrompt.m_title,
                    "Popup_KillSwitchRestrictive", PromptCallback,
                    new List<string>(){RESTRICTIVE_BUTTON_TEXT}, windowType: typeof(KillSwitchWindow),
                    blockClose: true){ignoreShellOffsetX = true});
            }
            // display the first info prompt that is due, in order
            else
            {
                // The first prompt in the dictionary's enumeration order that is under its limit
                // and past its repeat wait is shown, then the loop stops, so each call shows at
                // most one informative popup.
                foreach (var item in m_infoPrompts.prompts)
                {
                    // Example: m_displayCount 3 with m_maxDisplays 3 fails this check, so the key
                    // is marked for removal and the next prompt is tried.
                    if (!KillSwitch.IsBelowMaxTimesDisplayed(item.Value))
                    {
                        m_promptToRemove = item.Key;
                        continue;
                    }

                    if (KillSwitch.HasPassedRepeatFrequency(item.Value))
                    {
                        // Buttons come from the stored prompt, which HandleSC fills with the
                        // cancel text followed by the store text.
                        m_buttonNames = new List<string>(item.Value.m_buttonNames);
                        Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC(
                            item.Value.m_message, item.Value.m_title, "Popup_KillSwitchInformative",
                            PromptCallback, m_buttonNames, windowType: typeof(KillSwitchWindow))
                            { ignoreShellOffsetX = true });
                        SendInformativeAnalytics();
                        // The count and time are updated and saved right after showing, so a
                        // restart does not reset the limit or the repeat wait.
                        m_infoPrompts.prompts[item.Key].m_displayCount += 1; 
                        m_infoPrompts.prompts[item.Key].m_lastDisplay = DateTime.UtcNow;
                        instance.StorePromptData();
                        break;
                    }
                }

                // The removal reaches PlayerPrefs only at the next StorePromptData call.
                if (!string.IsNullOrEmpty(m_promptToRemove))
                {
                    m_infoPrompts.prompts.Remove(m_promptToRemove);
                }
            }
        }
        /// <summary>
        /// True while the prompt has been shown fewer than m_maxDisplays times; with a maximum of 0
        /// it is never true.
        /// </summary>
        public static bool IsBelowMaxTimesDisplayed(InformativePrompt prompt)
        {
            if (prompt.m_displayCount < prompt.m_maxDisplays)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// m_repeatFrequency counts hours. Example: last shown 10:00 UTC with a frequency of 24
        /// makes the prompt due again from 10:00 UTC the next day.
        /// </summary>
        public static bool HasPassedRepeatFrequency(InformativePrompt prompt)
        {
            // if frequency would have passed send prompt
            if (prompt.m_lastDisplay.AddHours(prompt.m_repeatFrequency)  <= DateTime.UtcNow)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Receives the label of the pressed button; any label other than the three constants does
        /// nothing.
        /// </summary>
        private static void PromptCallback(string objectName)
        {
            switch (objectName)
            {
                // Update button of a restrictive popup
                case KillSwitch.RESTRICTIVE_BUTTON_TEXT:
                    Debug.Log("Callback pressed. Opening store page: " + AppData.StoreURL[AppData.Store]);
                    SendRestrictiveLinkAnalytics();
                    // The store URL is opened only from the callback handed to the age gate.
                    WindowsManager.instance.OpenAgeGate(() => Application.OpenURL(AppData.StoreURL[AppData.Store]));
                    break;
                // Update button of an informative popup
                case KillSwitch.INFORMATIVE_STORE_TEXT:
                    Debug.Log("Callback pressed. Opening store page: " + AppData.StoreURL[AppData.Store]);
                    SendInformativeLinkAnalytics();
                    WindowsManager.instance.OpenAgeGate(() => Application.OpenURL(AppData.StoreURL[AppData.Store]));
                    break;
                // Remind later button of an informative popup
                case KillSwitch.INFORMATIVE_CANCEL_TEXT:
                    Debug.Log("Callback pressed. Closing informative prompt");
                    SendInformativeCancelAnalytics();
                    // Remind Me Later moves straight on to the next due informative prompt, if
                    // any, instead of waiting for the next navigation.
                    DisplayNextPrompt();
                    break;
            }
        }

        private static void SendRestrictiveLinkAnalytics()
        {
            AnalyticsReceiver.instance.LogClickEvent(
                "native killswitch:native restrictive:native update now",
                null, null, true);
        }
        
        private static void SendInformativeLinkAnalytics()
        {
            AnalyticsReceiver.instance.LogClickEvent(
                "native killswitch:native informative:native download",
                null, null, true);
        }

        private static void SendInformativeCancelAnalytics()
        {
            AnalyticsReceiver.instance.LogClickEvent(
                "native killswitch:native informative:native remind me later",
                null, null, true);
        }

        private static void SendRestrictiveAnalytics()
        {
            AnalyticsReceiver.instance.LogEvent(ViewAnalyticsEventList[0]);
        }

        private static void SendInformativeAnalytics()
        {
            AnalyticsReceiver.instance.LogEvent(ViewAnalyticsEventList[1]);
        }
        
        /// <summary>
        /// Returns true only when the app's API version is below the prompt's and both the app
        /// version and the OS version fall inside the prompt's ranges. It writes defaults into the
        /// passed prompt for missing fields. A null or zero API version becomes float.MaxValue,
        /// which lets any smaller app API version pass. Empty bounds become the text of
        /// int.MinValue or int.MaxValue, which parse as single components.
        /// </summary>
        public bool Compare(KillSwitchPromptData payloadData)
        {
            // set max for prompts that don't specify apiVersion
            if (payloadData.m_apiVersion == null || payloadData.m_apiVersion == 0)
            {
                payloadData.m_apiVersion = float.MaxValue;
            }

            // Check prompt versions first
            if (payloadData.m_apiVersion != null &&
                AppData.ApiVersion >= payloadData.m_apiVersion)
            {
                return false;
            }

            if (string.IsNullOrEmpty(payloadData.m_appVersionMin))
            {
                payloadData.m_appVersionMin = int.MinValue.ToString();
            }

            if (string.IsNullOrEmpty(payloadData.m_appVersionMax))
            {
                payloadData.m_appVersionMax = int.MaxValue.ToString();
            }

            // Check prompt app version
            if (!IsStringWithinRange(Application.version, payloadData.m_appVersionMin, payloadData.m_appVersionMax))
            {
                return false;
            }
            
            if (string.IsNullOrEmpty(payloadData.m_osMin))
            {
                payloadData.m_osMin = int.MinValue.ToString();
            }

            if (string.IsNullOrEmpty(payloadData.m_osMax))
            {
                payloadData.m_osMax = int.MaxValue.ToString();
            }
            
            // Check prompt os version
            if (!IsStringWithinRange(AppData.OSVersion, payloadData.m_osMin, payloadData.m_osMax))
            {
                return false;
            }
            
            // All checks passed, prompt type does not matter
            return true;
        }

        /// <summary>
        /// Informative prompts are merged and saved first, then restrictive prompts are checked;
        /// only the first restrictive prompt that is not excluded and passes Compare is shown and
        /// kept.
        /// </summary>
        public void HandleSC(KillSwitchSC parameters)
        {
            Debug.Log("Kill switch data caught: " + parameters);
            if (parameters.killSwitchData == null)
            {
                return;
            }

            if (parameters.killSwitchData.informative != null)
            {
                foreach (var informativePrompt in parameters.killSwitchData.informative)
                {
                    if (ShouldExclude(informativePrompt))
                        continue;
                    
                    // store informative prompts that pass the comparison
                    if (Compare(informativePrompt))
                    {
                        // An identifier already stored keeps its saved count and last display
                        // time, and the incoming copy is ignored even if its text or limits
                        // differ.
                        if (m_infoPrompts.prompts.ContainsKey(informativePrompt.m_identifier))
                        {
                            continue;
                        }
                        
                        // Buttons are fixed here to the two informative labels, cancel first and
                        // store second.
                        m_infoPrompts.prompts[informativePrompt.m_identifier] = (
                            new InformativePrompt(informativePrompt.m_repeatFrequency,
                            informativePrompt.m_displayMax, informativePrompt.m_message, informativePrompt.m_title,informativePrompt.m_imageBG,
                            new[] { INFORMATIVE_CANCEL_TEXT, INFORMATIVE_STORE_TEXT}));
                    }
                }
            }

            // Saved even when nothing was added, which also writes back any removal
            // DisplayNextPrompt made.
            StorePromptData();

            // Display restrictive
            if (parameters.killSwitchData.restrictive != null)
            {
                foreach (var restrictivePrompt in parameters.killSwitchData.restrictive)
                {
                    //Skip over if the device is on the exception list
                    if (ShouldExclude(restrictivePrompt))
                        continue;

                    //Check for a matching prompt
                    if (Compare(restrictivePrompt))
                    {
                        SendRestrictiveAnalytics();
                        // A restrictive popup has the single Update button and is shown with
                        // blockClose set.
                        Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC(
                            restrictivePrompt.m_message, restrictivePrompt.m_title,
                            "Popup_KillSwitchRestrictive", PromptCallback,
                            new List<string>(){RESTRICTIVE_BUTTON_TEXT}, windowType: typeof(KillSwitchWindow), blockClose: true){ignoreShellOffsetX = true});
                        hasRestrictive = true;
                        m_restrictivePrompt = restrictivePrompt;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// True when the prompt lists devices and that list contains SystemInfo.deviceModel, so
        /// that device model skips the prompt.
        /// </summary>
        public bool ShouldExclude(KillSwitchPromptData payloadData)
        {
            if (payloadData.m_device != null && payloadData.m_device.Contains(SystemInfo.deviceModel))
                return true;
            return false;
        }

        /// <summary>
        /// An empty serialization result leaves the previous saved value in place.
        /// </summary>
        private void StorePromptData()
        {
            var data = JsonConvert.SerializeObject(m_infoPrompts);

            if (String.IsNullOrEmpty(data))
            {
                return;
            }

            PlayerPrefs.SetString(PROMPT_STORE_KEY, data);
        }

        /// <summary>
        /// With no saved data the initial empty payload stays in use.
        /// </summary>
        private void LoadPromptData()
        {
            var data = PlayerPrefs.GetString(PROMPT_STORE_KEY, String.Empty);
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            m_infoPrompts = JsonConvert.DeserializeObject<InformativePromptPayload>(data);
        }

        /**
         * Compares dotted version strings (X.Y.Z); an OS description is first reduced to its version part
         */
        private bool IsStringWithinRange(string currentVersion, string minVersion, string maxVersion)
        {
            // Bounds are inclusive: a component equal to both bounds leaves both flags unchanged
            // and the loop goes on, and a version matching the bounds in every component reaches
            // the final return true.
            bool isInMinRange = false;
            bool isInMaxRange = false;

            //Redo the currentVersion into an OS parameter (something we can parse, input should be "Some-Phone-Information OSVersion API-*api date*")
            string[] currentVersionTemp;
            if (currentVersion.Contains("OS"))
            {
                currentVersionTemp = currentVersion.Split(new[] { "OS" }, System.StringSplitOptions.RemoveEmptyEntries);
                currentVersion = currentVersionTemp[1].Trim();
                currentVersionTemp = currentVersion.Split('"');
                currentVersion = currentVersionTemp[0];
                currentVersion = currentVersion.TrimStart(new[] { 'A', 'P', 'I', '-' });
            }

            //Build our absolute parameters, get the user data
            int versionCom, minVel, maxVel;
            // Only as many components as the current version has are compared.
            string[] minVels = minVersion.Split('.'), maxVels = maxVersion.Split('.'), userVers = currentVersion.Split('.');

            for (int i = 0; i < userVers.Length; i++)
            {
                //Parse each component for comparison
                versionCom = int.Parse(userVers[i]);
                minVel = int.Parse(minVels[i]);
                maxVel = int.Parse(maxVels[i]);

                //Once a component is above the minimum (or below the maximum), later components no longer matter for that side
                isInMinRange = isInMinRange || versionCom > minVel ? true : false;
                isInMaxRange = isInMaxRange || versionCom < maxVel ? true : false;

                //Strictly between minimum and maximum: pass
                if (isInMinRange && isInMaxRange) return true;

                //Below the minimum or above the maximum without an earlier deciding component: fail
                if (versionCom < minVel && !isInMinRange) return false;
                // Example: 3.1 against min 2.0 and max 3.0: component 0 sets isInMinRange but not
                // isInMaxRange since 3 equals the max; component 1 gives 1 above 0 with
                // isInMaxRange still false, so false is returned.
                if (versionCom > maxVel && !isInMaxRange) return false;
            }

            //All components checked without a failure
            return true;
        }
    }
}
