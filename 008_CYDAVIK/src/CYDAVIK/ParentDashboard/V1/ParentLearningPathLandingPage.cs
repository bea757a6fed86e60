/*
 * Runs the parent settings page that lists Learning Path levels 1 to 5 and marks the one stored in
 * the current master user settings. Start maps button child names to tap actions, sizes the level
 * list, finds the subheader text, then collects each button's "Text/CurrentLevel" marker and calls
 * SetCurrentLevel to highlight the stored level. A parent whose stored level is -1 is moved to
 * level 1 and that value is saved through SetUserSettings. Pressing a level stores its number in
 * the static initialPage and requests navigation to "ParentLearningPathLevels". The back button
 * sends NativeBackButtonPressedSC, which this page also listens for while enabled, so it logs a
 * click and refreshes the highlight.
 */
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using TMPro;
using System;
using CYDAVIK.UI.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentLearningPathLandingPage : BasePageWithParameters
    {
        /// <summary>
        /// Key into the GetAssets payload's m_assets map that selects this page's audio asset
        /// entries.
        /// </summary>
        private const string ASSETS_KEY = "ParentsHome";

        /// <summary>
        /// Children of this container are the level buttons; their order sets the level numbering
        /// used in SetCurrentLevel.
        /// </summary>
        private const string CONTENT_RESIZE_PATH = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters";
        private const string CONTENT_SUBHEADER_TEXT = "Content/UIPanel/SubHeader/Levels";

        private const string NO_LEVEL_SELECTED_TEXT = "There is currently no level selected. Please select a level to start on the Learning Path.";
        private const string SELECT_LEVEL_FOR_YOUR_ACCOUNT_TEXT = "Select a different Learning Path Level for your account.";


        private ContentWindowResize m_contentResize;
        private Dictionary<string, Action> m_childActions;
        /// <summary>
        /// Holds the last pressed level number (1 to 5); being static, it outlives this page
        /// instance.
        /// </summary>
        public static int initialPage = 1;

        private ViewAnalyticsEvent m_LearningPathLandingPageview;

        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
        /// <summary>
        /// Index i holds the marker of the i-th button that has one, so index 0 stands for level 1.
        /// </summary>
        private List<GameObject> m_currentLevelGameObjects = new List<GameObject>();
        private TextMeshProUGUI LevelsText;

        protected override void Awake()
        {
            base.Awake();
            // The parent/child flag is read once here, so both labels keep the value from when
            // this instance woke.
            m_LearningPathLandingPageview = new ViewAnalyticsEvent("native member::native parents::native settings::native general - change learning path level - " + UserDataManager.instance.SelectedIsParentAsString, "native member::native parents","native member::native parents::native settings::native general - change learning path level - " + UserDataManager.instance.SelectedIsParentAsString);
        }

        private void OnEnable()
        {
            // Registered on enable and removed on disable, so back presses are handled only while
            // the page is active; the view event is logged on every enable.
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
            AnalyticsReceiver.instance.LogEvent(m_LearningPathLandingPageview);
        }

        protected override void OnDisable()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
            base.OnDisable();
        }

        /// <summary>
        /// Assets have been downloaded and ready to be used
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            // On a null payload m_audioAssets keeps its earlier value, which starts as an empty
            // dictionary.
            if (data.m_payload != null)
            {
                GetAssetsPayload payload = data.m_payload;
                m_audioAssets = payload.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            PreloadAudioButtons();
        }

        private void GetCurrentLevelRefs()
        {
            Transform parentLevelButton = transform.Find(CONTENT_RESIZE_PATH);
            if (parentLevelButton != null)
            {
                for(int i = 0; i < parentLevelButton.childCount; i++)
                {
                    // Buttons lacking this child are skipped, which moves every later marker down
                    // one index.
                    Transform level = parentLevelButton.GetChild(i).Find("Text/CurrentLevel");
                    if(level != null)
                    {
                        m_currentLevelGameObjects.Add(level.gameObject);
                    }
                }
                // Runs only after the markers are collected, since the highlight indexes into that
                // list.
                SetCurrentLevel();
            }
        }

        public void HandleSC(NativeBackButtonPressedSC command)
        {
            //Send back event
            string eventLabel = "native parents:native breadcrumb interaction:native settings:native general - change learning path level - " + UserDataManager.instance.SelectedIsParentAsString + ":native back";
            AnalyticsReceiver.instance.LogClickEvent(eventLabel, null, null, false, null);
            SetCurrentLevel();
            // Passing false stops OnBackPressed from sending NativeBackButtonPressedSC again,
            // which would call this handler once more.
            OnBackPressed(false);
        }

        private void SetParentDefaultLevel()
        {
            // Saves the current learningPathLevel as learningPathID for the master member; both
            // callbacks are null, so the result is not observed here.
            SetUserSettingsInput.Required reqUserSettings = new SetUserSettingsInput.Required(UserDataManager.instance.CurrentMasterUserSettings.memberID);
            SetUserSettingsInput.Optional optionalUserSettings = new SetUserSettingsInput.Optional();
            optionalUserSettings.learningPathID = UserDataManager.instance.CurrentMasterUserSettings.learningPathLevel;
            Debug.Log("Setting default learning path level to: " + optionalUserSettings.learningPathID);
            SetUserSettingsInput.UserSettings newUserSettings = new SetUserSettingsInput.UserSettings(reqUserSettings, optionalUserSettings);
            SetUserSettingsInput newUserSettingsInput = new SetUserSettingsInput(new List<SetUserSettingsInput.UserSettings>() { newUserSettings });
            UserDataManager.instance.MasterUserData.SetUserSettings(newUserSettingsInput, null, null);
        }

        private void SetCurrentLevel()
        {
            // If learningPathLevel does not parse as an integer, nothing below runs and neither
            // the markers nor the subheader change.
            int level = 0;
            
            if (int.TryParse(UserDataManager.instance.CurrentMasterUserSettings.learningPathLevel, out level))
            {
                // Only parents get the -1 default; for anyone else -1 becomes -2 below and falls
                // to the no-level branch.
                if (UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.isParent && level == -1)
                {
                    level = 1;
                    UserDataManager.instance.CurrentMasterUserSettings.learningPathLevel = "1";
                    SetParentDefaultLevel();
                }
                //Subtracting one from the level earlier because level 0 signifies no level is selected
                level--;
                if (level >= 0 && level < m_currentLevelGameObjects.Count)
                {
                    // Every button is reset to white and every marker hidden first, so only one
                    // level ends up marked.
                    foreach (GameObject subLevelObj in m_currentLevelGameObjects)
                    {
                        subLevelObj.SetActive(false);
                        Button btn = subLevelObj.transform.parent.parent.GetComponent<Button>();
                        ColorBlock colorBlock = btn.colors;
                        colorBlock.fadeDuration = 0.05f;
                        colorBlock.colorMultiplier = 1;
                        colorBlock.normalColor = Color.white;
                        btn.colors = colorBlock;
                    }
                    m_currentLevelGameObjects[level].SetActive(true);
                    Button button = m_currentLevelGameObjects[level].transform.parent.parent.GetComponent<Button>();
                    ColorBlock newColorBlock = button.colors;
                    newColorBlock.fadeDuration = 0.05f;
                    newColorBlock.colorMultiplier = 1;
                    // Using the highlighted color as the normal color keeps the chosen button
                    // looking highlighted without a hover.
                    newColorBlock.normalColor = newColorBlock.highlightedColor;
                    button.colors = newColorBlock;
                    // Only parents get the "select a different level" subheader; for others the
                    // text is left as it was.
                    if (UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.isParent && LevelsText != null)
                    {
                        LevelsText.text = SELECT_LEVEL_FOR_YOUR_ACCOUNT_TEXT;
                        TextToTranslate_ParentDashboard levelsTranslator = LevelsText.gameObject.GetComponent<TextToTranslate_ParentDashboard>();
                        if (levelsTranslator != null)
                        {
                            // Refreshing after the text change lets the translator pick up the new
                            // English string.
                            levelsTranslator.RefreshDumpKeyAndTranslate();
                        }
                    }
                }
                else
                {
                    Debug.LogError("No current level selected " + level);
                    if (LevelsText != null)
                    {
                        LevelsText.text = NO_LEVEL_SELECTED_TEXT;
                        TextToTranslate_ParentDashboard levelsTranslator = LevelsText.gameObject.GetComponent<TextToTranslate_ParentDashboard>();
                        if (levelsTranslator != null)
                        {
                            levelsTranslator.RefreshDumpKeyAndTranslate();
                        }
                    }
                    foreach(GameObject subLevelObj in m_currentLevelGameObjects)
                    {
                        // With no valid level, all markers are hidden and no button color is
                        // reset.
                        subLevelObj.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Register the actions
        /// </summary>
        protected override void Start()
        {
            // Keys must equal the child GameObject names, because SetupPointerEventHandler looks
            // actions up by child.name.
            m_childActions = new Dictionary<string, Action>()
            {
                {"BackButton", OnBackPressedButton},
                {"Level1", OnLevel1Pressed },
                {"Level2", OnLevel2Pressed },
                {"Level3", OnLevel3Pressed },
                {"Level4", OnLevel4Pressed },
                {"Level5", OnLevel5Pressed }
            };

            Transform parentLevelButton = transform.Find(CONTENT_RESIZE_PATH);
            if (parentLevelButton != null)
            {
                m_contentResize = parentLevelButton.GetComponent<ContentWindowResize>();
                if (m_contentResize != null)
                {
                    m_contentResize.CalculateHeight();
                }
            }

            Transform textComponent = transform.Find(CONTENT_SUBHEADER_TEXT);
            if (textComponent == null)
            {
                Debug.LogErrorFormat("Could not find child '{0}'.", CONTENT_SUBHEADER_TEXT);
            }

            // LevelsText has to be set before GetCurrentLevelRefs, since SetCurrentLevel writes
            // the subheader through it.
            LevelsText = textComponent.GetComponent<TextMeshProUGUI>();
            if (LevelsText == null)
            {
                Debug.LogErrorFormat("Missing TextMeshProUGUI component in child '{0}'.", CONTENT_SUBHEADER_TEXT);
            }

            base.Start();
            // Runs after base.Start(), and only finds markers when the CONTENT_RESIZE_PATH
            // container exists.
            GetCurrentLevelRefs();
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "ParentLearningPathLandingPage");
        }

        private void OnBackPressedButton()
        {
            // The sent command reaches HandleSC while this page is enabled, which logs the back
            // click and refreshes the highlight.
            OnBackPressed(true);
        }

        private void OnBackPressed(bool sendEvent = true)
        {

            if (sendEvent)
            {
                Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
            }
        }

        private void OnLevel1Pressed()
        {
            OnLevelPressed(1);
        }

        private void OnLevel2Pressed()
        {
            OnLevelPressed(2);
        }

        private void OnLevel3Pressed()
        {
            OnLevelPressed(3);
        }

        private void OnLevel4Pressed()
        {
            OnLevelPressed(4);
        }

        private void OnLevel5Pressed()
        {
            OnLevelPressed(5);
        }

        private void OnLevelPressed(int level)
        {
            initialPage = level;
            // The indicator is keyed by the target page name and given a 10 second timeout while
            // navigation runs.
            LoadingIndicatorHandler.instance.ShowProgressIndicatorWithTimeout("ParentLearningPathLevels", 10f);
            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("ParentLearningPathLevels"));
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Action action;
            if (m_childActions.TryGetValue(child.name, out action))
            {
                // Children not in the map get no tap action; because of +=, a repeated call for
                // the same handler adds the action again.
                pointerEventHandler.OnTapAction += action;
            }
        }

        private void PreloadAudioButtons()
        {
            // Only null is rejected; an empty dictionary passes this check.
            if (m_audioAssets == null)
            {
                UnityEngine.Debug.LogError("Couldn't load audio assets. No audio will play");
                return;
            }
        }

    }
}
