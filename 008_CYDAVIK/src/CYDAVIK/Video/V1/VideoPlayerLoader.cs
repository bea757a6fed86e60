/*
 * Loads the video player page. Awake copies the cid, path, lesson, pet and area navigation
 * parameters that are present into fields, sets the additional-content name and requests the
 * VideoPlayerUI prefab from bundle storage. InitController binds a VideoPlayer controller to the
 * object it is given. Derived loaders call StartVideoPlayer once the instance exists; it hooks the
 * end callback and plays the CDN content root plus the given path, at most once per loader.
 */
using System;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Assets.V2;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Analytics.V1;
using static CYDAVIK.WebServices.V1.ServicesWrapperBase;

namespace CYDAVIK.Video.V1 {
    public class VideoPlayerLoader : BasePageLoader {

        const string PREFAB_NAME = "Pages/VideoPlayerUI";

        protected string m_videoCid;
        protected string m_videoPathid;
        protected string m_videoLessonid;
        protected string m_videoPetid;
        protected string m_videoArea;

        readonly string ADDITIONAL_CONTENT_NAME = "VideoPlayer/VideoPlayerAdditionalContent";

        protected override void Awake() {
            base.Awake();
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            if (SceneLoader.instance.navigateParameters.ContainsKey("cid")) {
                m_videoCid = SceneLoader.instance.navigateParameters["cid"];
            }
            if (SceneLoader.instance.navigateParameters.ContainsKey("pathid")) {
                m_videoPathid = SceneLoader.instance.navigateParameters["pathid"];
            }
            if (SceneLoader.instance.navigateParameters.ContainsKey("member_lesson_id")) {
                m_videoLessonid = SceneLoader.instance.navigateParameters["member_lesson_id"];
            }

            if (SceneLoader.instance.navigateParameters.ContainsKey("pet_id")) {
                m_videoPetid = SceneLoader.instance.navigateParameters["pet_id"];
            }

            if (SceneLoader.instance.navigateParameters.ContainsKey("area")) { 
                m_videoArea = SceneLoader.instance.navigateParameters["area"];
            }
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject);
        }

        public override BasePage InitController(GameObject obj) {
            return InitControllerOfType<VideoPlayer>(obj);
        }

        /// <summary>
        /// Only logs a failure, naming the bundle when the request is known; success needs no work
        /// here, and derived loaders can override this method.
        /// </summary>
        protected virtual void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info) {
            if (!isSuccess || obj == null) {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }
        }

        /// <summary>
        /// Set by InitializeVideoPlayer, so later StartVideoPlayer calls are ignored.
        /// </summary>
        bool m_videoSet = false;

        /// <summary>
        /// Does nothing while the instance is missing, and the request is not remembered for later.
        /// </summary>
        protected void StartVideoPlayer(string moviePath, int cid, Action onVideoEnd, MusicVideoLyrics lyrics = null) {
            if (m_gameObjectInstance != null && !m_videoSet) {
                VideoPlayer player = m_gameObjectInstance.GetComponent<VideoPlayer>();
                player.OnVideoEnd += onVideoEnd;
                InitializeVideoPlayer(moviePath, cid, player, lyrics);
            }
        }

        private void InitializeVideoPlayer(string moviePath, int cid, VideoPlayer player, MusicVideoLyrics lyrics) {
            // The URL is the CDN content root string with moviePath appended exactly as given,
            // with no separator added.
            string url = WebServicesWrapper.instance.GetDomainWithKey(DomainKey.CdnContentRootUrl) + moviePath;
            player.PlayVideo(url, cid, lyrics, false);
            m_videoSet = true;
        }

    }
}
