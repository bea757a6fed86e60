/*
 * Builds the Just For Me page. Init stores the two templates, sets up the app tray, requests
 * related activity info and wires the header buttons and scroll callback. The response builds one
 * panel per related activity, holding a large video tile, a curriculum button and a grid of child
 * activity tiles. Every tile goes into allActivities in creation order, and the templates are
 * destroyed afterwards. On scroll, tiles are shown or hidden by scanning outward from the last
 * centre index, tracking the lowest and highest visible indexes. Presses lead to scene navigation,
 * video navigation with parameters, or a deep link.
 */
using System;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.UnityAudio.V1;
using UnityEngine.UI;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Deeplink.V1;
using CYDAVIK;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json;

namespace CYDAVIK.JustForMe.V1
{
    public class JustForMePage : DynamicBasePage
    {
        /// <summary>
        /// Used as templates only; they are destroyed once the page is populated, so population
        /// happens once.
        /// </summary>
        private GameObject m_prefabPanel;
        private GameObject m_prefabActivity;
        private Transform m_mainContainer;

        private ConstellationAppsTray m_tray;
        /// <summary>
        /// Order is panel by panel: the large video tile, then its grid tiles. The scroll scan
        /// treats neighbouring indexes as neighbouring on screen.
        /// </summary>
        private List<JustForMeActivity> allActivities = new List<JustForMeActivity>();

        /// <summary>
        /// Set in PopulatePage and used as the prefix for both icon URLs and sound paths.
        /// </summary>
        private string m_iconUrlRoot;
        private Vector3 FULL_SCALE = new Vector3(1, 1, 1);

        /// <summary>
        /// Tiles whose bottom-left world corner falls inside this rectangle count as visible.
        /// </summary>
        private Rect m_dectectionRect;

        /// <summary>
        /// Indexes into allActivities; the centre starts at 0 and is recomputed after every scan.
        /// </summary>
        private int m_lowestVisibleIndex;
        private int m_highestVisibleIndex;
        private int m_centerVisibleActivityIndex;

        private Vector3[] fourCornersArray = new Vector3[4];

        private const string READ_TO_ME_ACTIVITY_TYPE = "readtome";
        private const string READ_TO_ME_SCENE_NAME = "ReadToMe";

        private const string MUSIC_VIDEO_ACTIVITY_TYPE = "music_video";
        private const string ANMATION_ACTIVITY_TYPE = "animation";
        private const string ENDPOINT_KEY = "user_get_related_activity_info";

        private const string MY_FAVORITES_URL = "MyFavorites";
        private const string MY_LESSONS_URL = "MyLessons";

        public void Init(GameObject panel_, GameObject activity_, GameObject appPrefab_)
        {
            Debug.Log("JustForMe Page Init");
            m_prefabPanel = panel_;
            m_prefabActivity = activity_;

            // Tiles' panels are instantiated under this container.
            m_mainContainer = transform.Find("Content/UIPanel/Scroll View/Viewport/Content");
            // A missing container is only logged; Init carries on.
            if (m_mainContainer == null)
            {
                Debug.LogError("JustForMe Page could not find Content/UIPanel/Scroll View/Viewport/Content");
            }

            Transform appTraySpawnRoot = transform.Find("Content/UIPanel/AppTray/Container/Tray/ScrollContainer/Scroll View/Viewport/Content");
            if(appTraySpawnRoot == null)
            {
                Debug.LogError("JustForMe Page could not find Content/UIPanel/AppTray/Container/Tray/ScrollContainer/Scroll View/Viewport/Content");
            }

            m_tray = new ConstellationAppsTray();
            // A tray failure is logged so that the request and button wiring still happen.
            try
            {
                m_tray.Init(appTraySpawnRoot, appPrefab_);
            }
            catch(Exception e)
            {
                Debug.LogError(e.Message);
            }

            // The request is asynchronous, so the listeners and detection rectangle below are set
            // up before any response arrives.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<JustForMePayload>>(ENDPOINT_KEY,
               new Dictionary<string, string>(),
               OnRequestComplete,
               OnRequestFailure,
               OnRequestTimeout,
               2);

            ConnectButtonListeners();

            BuildDetectionRect();
        }

        /// <summary>
        /// For each header or back button, a missing path is logged and that button is skipped.
        /// </summary>
        private void ConnectButtonListeners()
        {
            Transform myFavorites = transform.Find("Content/UIPanel/Header/TrayContainer/ButtonPanel/MyFavorites/Container/Button");//Button
            if (myFavorites == null)
            {
                Debug.LogError("JustForMe Page could not find Content/UIPanel/Header/TrayContainer/ButtonPanel/MyFavorites/Container/Button");
            }
            else
            {
                Button buttonMyFavorites = myFavorites.GetComponent<Button>();
                if (buttonMyFavorites == null)
                {
                    Debug.LogError("no button!");
                }
                buttonMyFavorites.onClick.AddListener(OnButtonMyFavorites);
            }

            Transform myLessons = transform.Find("Content/UIPanel/Header/TrayContainer/ButtonPanel/MyLessons/Container/Button");//Button
            if (myLessons == null)
            {
                Debug.LogError("JustForMe Page could not find Content/UIPanel/Header/TrayContainer/ButtonPanel/MyLessons/Container/Button");
            }
            else
            {
                Button buttonMyLessons = myLessons.GetComponent<Button>();
                buttonMyLessons.onClick.AddListener(OnButtonMyLessons);
            }

            Transform backButton = transform.Find("Content/UIPanel/BackButtonContainer/Button");//Button
            if (backButton == null)
            {
                Debug.LogError("JustForMe Page could not find Content/UIPanel/BackButtonContainer/Button");
            }
            else
            {
                Button buttonBack = backButton.GetComponent<Button>();
                buttonBack.onClick.AddListener(OnButtonBack);
            }


            Transform trayButton = transform.Find("Content/UIPanel/Header/TrayContainer/AppTrayButtonContainer/Button");//Button
            if (trayButton == null)
            {
                Debug.LogError("JustForMe Page could not find Content/UIPanel/Header/TrayContainer/AppTrayButtonContainer/Button");
            }
            else
            {
                Debug.Log("try to add tray open listener");
                Button buttonTray = trayButton.GetComponent<Button>();
                buttonTray.onClick.AddListener(OnTrayOpened);
            }

        }

        private void BuildDetectionRect()
        {
            Transform scroller = transform.Find("Content/UIPanel/Scroll View");

            if (scroller == null)
            {
                Debug.LogError("JustForMe Page could not find Content/UIPanel/Scroll View");
            }
            else
            {
                // The scroll view gets a ScrollCallbacks component at runtime so scrolling drives
                // OnScroll.
                ScrollCallbacks sCall = scroller.gameObject.AddComponent<ScrollCallbacks>();
                sCall.OnScrollCallback += OnScroll;

                // Covers x from -W to W and y from -1.5H to 0.5H; for a 1000 by 800 screen, x runs
                // from -1000 to 1000 and y from -1200 to 400.
                m_dectectionRect = new Rect(-Screen.width, Screen.height * -1.5f, Screen.width * 2, Screen.height * 2);
            }


        }

        /// <summary>
        /// The page stays open on failure; only the indicator is hidden.
        /// </summary>
        private void OnRequestFailure()
        {
            Debug.LogError("JustForMe Page did not get proper endpoint response  :(");
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        private void OnRequestTimeout()
        {
            Debug.LogError("JustForMe Page - no endpoint response  :(");
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Failure and timeout log and hide the progress indicator.
        /// </summary>
        private void OnRequestComplete(CYDAVIKWebServicesResponse<JustForMePayload> reponse)
        {
            // An unsuccessful response goes through the same path as a failed request.
            if (!reponse.m_success)
            {
                OnRequestFailure();
                return;
            }
            PopulatePage(reponse.m_payload);

            // The templates are no longer needed once every panel and tile has been cloned from
            // them.
            Destroy(m_prefabPanel);
            Destroy(m_prefabActivity);
            //NOTE: One frame of latency to wait for positions to be calculated for visibility checking
            StartCoroutine(WaitFrameCheckVisibility());
        }

        private void PopulatePage(JustForMePayload payload)
        {
            //PARSE PAYLOAD CONTENTS 
            m_iconUrlRoot = WebServicesWrapper.instance.GetDomainWithKey("cdn_root_url");

            // Each top-level entry makes one panel; its own m_related_activites fill that panel's
            // grid.
            for (int i = 0; i < payload.m_related_activity_info.Length; i++)
            {
                //INSTANTIATE THE TOP LEVEL PREFAB
                GameObject panelInstance = GameObject.Instantiate(m_prefabPanel, m_mainContainer);
                // Scale is forced back to 1 on each clone, and again on grid tiles below.
                panelInstance.GetComponent<RectTransform>().localScale = FULL_SCALE;//It comes out tiny otherwise????

                //READ RELATED ACTIVITY INFO FOR BIG VIDEO
                JustForMeActivityPayload JMT_VideoActivity = payload.m_related_activity_info[i];

                //FIND THE VIDEO SPAWN POINT
                Transform activityViewContainer_pearl = panelInstance.transform.Find("VideoContainer/VideoButton");
                // Without a VideoButton the large tile is skipped, but the curriculum button and
                // grid are still built.
                if (activityViewContainer_pearl != null)
                {
                    //INSTANTIATE THE VIDEO OBJECT AND SET UP THE DATA
                    SpawnActivity(JMT_VideoActivity, activityViewContainer_pearl.gameObject);
                }

                //CONNECT THE PANEL CURRICULUM BUTTON
                Transform curriculumButtonContainer_pearl = panelInstance.transform.Find("VideoContainer/CurriculumButton");

                if (curriculumButtonContainer_pearl != null)
                {
                    // The curriculum button gets the same payload object as the large video tile.
                    ConnectCurriculumButton(JMT_VideoActivity, curriculumButtonContainer_pearl.gameObject);
                }
                else
                {
                    Debug.LogWarning("JustForMe could not find VideoContainer/CurriculumButton");
                }

                //FIND THE ACTIVITIES GRID
                Transform activitiesGridContainer_pearl = panelInstance.transform.Find("ActivityGridContainer");
                for (int j = 0; j < JMT_VideoActivity.m_related_activites.Length; j++)
                {
                    JustForMeActivityPayload JMT_Activity = JMT_VideoActivity.m_related_activites[j];
                    //INSTANTIATE THE ACTIVITY
                    GameObject activityInstance = GameObject.Instantiate(m_prefabActivity, activitiesGridContainer_pearl);
                    activityInstance.GetComponent<RectTransform>().localScale = FULL_SCALE;
                    SpawnActivity(JMT_Activity, activityInstance);
                }
            }
        }

        /// <summary>
        /// Prefixes the icon with the root and a slash, preferring m_icon_large; with root R and
        /// m_icon_large "a/b.png" the result is "R/a/b.png". It writes this back into data.m_icon
        /// before JustForMeActivity.Init reads it.
        /// </summary>
        private void SpawnActivity(JustForMeActivityPayload data, GameObject obj)
        {
            System.Text.StringBuilder urlICON = new System.Text.StringBuilder(100);
            urlICON.Append(m_iconUrlRoot);
            urlICON.Append("/");
            if (data.m_icon_large != null)
            {
                urlICON.Append(data.m_icon_large);
            }
            else
            {
                urlICON.Append(data.m_icon);
            }

            data.m_icon = urlICON.ToString();

            JustForMeActivity container = obj.AddComponent<JustForMeActivity>();
            container.Init(data);
            // Both events are routed to this page's handlers.
            container.activityPressed += OnActivityPressed;
            container.activitySoundPlayed += OnActivitySoundPlayed;

            allActivities.Add(container);

            // Every tile starts hidden; the first OnScroll, one frame after population, decides
            // which to show.
            container.SetVisible(false);
        }

        private void ConnectCurriculumButton(JustForMeActivityPayload data, GameObject obj)
        {
            // The button info carries only the payload; the press handler reads m_origin_app and
            // m_cid from it.
            CurriculumButton button = obj.AddComponent<CurriculumButton>();
            ActivityButtonInfo<JustForMeActivityPayload> ButtonInfo = new ActivityButtonInfo<JustForMeActivityPayload>();
            ButtonInfo.m_info = data;
            button.Init(ButtonInfo);
            button.activityPressed += OnCurriculumButtonPressed;
        }

        private IEnumerator WaitFrameCheckVisibility()
        {
            // Waits one frame so layout has placed the tiles before their corners are checked.
            yield return null;
            OnScroll();
            // The indicator is hidden only after the first visibility pass.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        void ConnectVideoLink()
        {
        }

        public override void OnAllPendingContentInstantiated()
        {
        }

        /// <summary>
        /// Does nothing while allActivities is empty; assumes the stored centre index is in range.
        /// </summary>
        private void OnScroll()
        {
            // Covers scrolls before the response arrives and after an empty response.
            if (allActivities.Count == 0)
            {
                return;
            }
            //START FROM LAST ACTIVE 
            JustForMeActivity currentCenterActvity = allActivities[m_centerVisibleActivityIndex];
            bool wasVisible = CheckActivityVisibility(currentCenterActvity);
            currentCenterActvity.SetVisible(wasVisible);

            // While the old centre is still visible, the scan walks outward both ways from it
            // instead of checking every tile.
            if (wasVisible)
            {
                ParseDown(m_centerVisibleActivityIndex - 1);
                ParseUp(m_centerVisibleActivityIndex + 1);
            }
            else
            {
                //how did we get here?  Bad quick scroll?  Scroll position jump?  Just parse through all of them
                ParseAll();
            }
            //set new center
            m_centerVisibleActivityIndex = Mathf.RoundToInt((m_lowestVisibleIndex + m_highestVisibleIndex) / 2);
        }

        /// <summary>
        /// Walks from index toward 0 and lowers m_lowestVisibleIndex for each visible tile. The
        /// start index stays the lowest even if that tile is hidden; with a centre of 0 it is -1
        /// and the loop does not run.
        /// </summary>
        private void ParseDown(int index)
        {
            //move from the index down to zero first
            m_lowestVisibleIndex = index;
            for (int i = index; i > -1; i--)
            {
                JustForMeActivity ActivityDown = allActivities[i];
                //HOLD ONTO THE OLD STATE TO AVOID REDUNDANT CALLBACKS
                bool wasVisible = ActivityDown.IsVisible();
                //CHECK VISIBILITY
                bool isVisible = CheckActivityVisibility(ActivityDown);
                if (isVisible && i < m_lowestVisibleIndex)
                {
                    m_lowestVisibleIndex = i;
                }

                //CHECK FOR BREAK CONDITION TO SAVE PROCESSING 
                if (!wasVisible && !isVisible)
                {
                    break;  //BREAK OUT OF THE DIRECTIONAL LOOP :
                }

                ActivityDown.SetVisible(isVisible);
            }
        }

        /// <summary>
        /// Mirror of ParseDown toward the end of the list, raising m_highestVisibleIndex; the start
        /// index stays the highest even if that tile is hidden.
        /// </summary>
        private void ParseUp(int index)
        {
            //move from the index up to the end last
            m_highestVisibleIndex = index;
            for (int i = index; i < allActivities.Count; i++)
            {
                JustForMeActivity ActivityUp = allActivities[i];
                //HOLD ONTO THE OLD STATE TO AVOID REDUNDANT CALLBACKS
                bool wasVisible = ActivityUp.IsVisible();
                //CHECK VISIBILITY
                bool isVisible = CheckActivityVisibility(ActivityUp);
                if (isVisible && i > m_highestVisibleIndex)
                {
                    m_highestVisibleIndex = i;
                }

                //CHECK FOR BREAK CONDITION TO SAVE PROCESSING 
                if (!wasVisible && !isVisible)
                {
                    break;  //BREAK OUT OF THE DIRECTIONAL LOOP :
                }
                ActivityUp.SetVisible(isVisible);
            }
        }

        private void ParseAll()
        {
            // Starting values are the opposite extremes so any visible tile replaces them. If none
            // is visible they stay at Count and 0; with 10 tiles the next centre is then 5.
            m_lowestVisibleIndex = allActivities.Count;
            m_highestVisibleIndex = 0;
            //move from the index up to the end last
            for (int i = 0; i < allActivities.Count; i++)
            {
                JustForMeActivity Activity = allActivities[i];
                //CHECK VISIBILITY
                bool isVisible = CheckActivityVisibility(Activity);
                if (isVisible)
                {
                    if (i > m_highestVisibleIndex)
                    {
                        m_highestVisibleIndex = i;
                    }
                    if (i < m_lowestVisibleIndex)
                    {
                        m_lowestVisibleIndex = i;
                    }
                }
                Activity.SetVisible(isVisible);
            }
        }

        private bool CheckActivityVisibility(JustForMeActivity activity)
        {
            activity.GetComponent<RectTransform>().GetWorldCorners(fourCornersArray);
            // GetWorldCorners fills bottom-left first, so only that corner is tested.
            return m_dectectionRect.Contains(fourCornersArray[0]);
        }

        private void OnActivityPressed(ActivityButtonInfo<JustForMeActivityPayload> payload)
        {
            Debug.Log("JustforMe activity pressed");

            // readtome opens the ReadToMe scene with the cid; music_video and animation use video
            // navigation; any other type navigates to m_url with no parameters.
            if (payload.m_info.m_type == READ_TO_ME_ACTIVITY_TYPE)
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC(READ_TO_ME_SCENE_NAME, new SerializableObject(payload.m_info.m_cid)));
            }
            else if(payload.m_info.m_type == MUSIC_VIDEO_ACTIVITY_TYPE)
            {
                OnActivityPressedVideo(payload);
            }
            else if (payload.m_info.m_type == ANMATION_ACTIVITY_TYPE)
            {
                OnActivityPressedVideo(payload);
            }
            else
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC(payload.m_info.m_url, null, false));
            }
        }

        private void OnActivityPressedVideo(ActivityButtonInfo<JustForMeActivityPayload> payload)
        {
            // For cid 42 and type "animation", "cids" becomes ["42"], "types" becomes
            // ["animation"] and "videoCategory" is "animation".
            List<string> cids = new List<string>() { payload.m_info.m_cid.ToString() };
            List<string> types = new List<string>() { payload.m_info.m_type.ToString() };
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("cids", JsonConvert.SerializeObject(cids));
            parameters.Add("videoCategory", payload.m_info.m_type);
            parameters.Add("types", JsonConvert.SerializeObject(types));
            Transmitter.instance.Send(new NavigationEventRequestedSC(payload.m_info.m_url, parameters, false));
        }

        private void OnActivitySoundPlayed(string url)
        {
            // The Trim check also rejects names made only of whitespace.
            if (string.IsNullOrEmpty(url) || url.Trim().Length == 0)
            {
                Debug.LogError("Cannot play sound with empty name");
                return;
            }
            // No separator is added after "/artwork", so with root R and url "/s/a.mp3" the path
            // is "R/artwork/s/a.mp3".
            string pathToAudioFile = m_iconUrlRoot + "/artwork" + url;

            SoundConfigParamObject sfx = new SoundConfigParamObject()
            {
                m_isPlayOnAwake = false,
                m_groupType = AudioGroupType.ROLLOVER_AUDIO,
                m_pathToClip = pathToAudioFile,
                m_uniqueId = null
            };
            UnityAudioPlayerController.instance.PlaySound(sfx);
        }

        private void OnButtonBack()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }
        private void OnButtonMyFavorites()
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC(MY_FAVORITES_URL, null, false));
        }
        private void OnButtonMyLessons()
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC(MY_LESSONS_URL, null, false));
        }

        private void OnTrayOpened()
        {
            m_tray.OnTrayOpened();
        }

        private void OnCurriculumButtonPressed(ActivityButtonInfo<JustForMeActivityPayload> payload)
        {
            // Kept when m_origin_app is empty or not in the app list, each case logging a warning.
            string defaultAppId = "cydavik.lala.com";
            if (!string.IsNullOrEmpty(payload.m_info.m_origin_app))
            {
                if (EnumerateAppsUtils.IsStringInAppList(payload.m_info.m_origin_app))
                {
                    defaultAppId = payload.m_info.m_origin_app;
                }
                else
                {
                    Debug.LogWarning("JustForMePage:  Origin_app " + payload.m_info.m_origin_app + " is not a valid app to link into.");
                }
            }
            else
            {
                Debug.LogWarning("JustForMePage:  Origin_app not on payload for curriculum button, defaulting to Language Arts.");
            }
            

            // The deep link asks the chosen app to load the curriculum view for this activity's
            // cid.
            DeepLinkMessenger.SendDeepLinkMessage(defaultAppId, new LoadCurriculumViewDeeplinkMessage(payload.m_info.m_cid.ToString()));
        }

        protected override void OnDestroy()
        {
            // Each tile is cleared before the references and the list are dropped, and only then
            // is the base OnDestroy called.
            for (int i = 0; i < allActivities.Count; i++)
            {
                allActivities[i].ClearActivity();
            }
            m_prefabPanel = null;
            m_prefabActivity = null;
            m_mainContainer = null;
            allActivities.Clear();
            base.OnDestroy();
        }
    }
}
