/*
 * Loads and plays the learning path's audio for one environment through a chain of asynchronous
 * steps. StartBackgroundMusic releases every sound under the shared tag, stores the environment
 * key as a prefix and requests the asset list for that prefix. When the list arrives,
 * SetupAssetsPreloadSuccess preloads the background clip, which starts playing once its preload
 * succeeds, and queues every other listed clip at the lowest priority. It then requests a second,
 * fixed voice-over list, from which a single clip is preloaded; that preload's completion fires
 * OnMouseVoPreloadComplete once. GetSound later wraps any clip the audio player holds under a
 * given key for playback.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.LearningPath.V2.Payloads;
using CYDAVIK.UnityAudio.V1;
using DG.Tweening;
using UnityEngine;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.LearningPath.V2.Audio
{
    public class LearningPathAudioManager : ILearningPathAudioManager
    {
        #region Injects and Constants

        /// <summary>
        /// Every sound preloaded here carries this tag, so CancelAllAudio can release them all with
        /// one call.
        /// </summary>
        private const string LEARNING_PATH_AUDIO_TAG = "LearningPath";
        private const string ARGUMENTS = "arguments";
        /// <summary>
        /// Key in the environment asset list that names the background loop; every other key in
        /// that list is treated as content audio.
        /// </summary>
        private const string AUDIO_ASSET_BACKGOUND = "background";

        [Inject] private IWebServicesProvider _webServicesProvider;

        #endregion

        #region Fields

        // the first time the key is loaded we get an IAssetPayload -- on subsequent plays we use the key to play a sound
        private string AudioPrefix { get; set; }

        /// <summary>
        /// The environment key given to StartBackgroundMusic selects the asset list; for a prefix
        /// of "forest" this yields "forest_LearningPath_en-US".
        /// </summary>
        private string AssetsKey { get { return AudioPrefix + "_LearningPath_en-US"; } }

        /// <summary>
        /// Id the background clip is registered and played under, for example "forest_background";
        /// it differs from the list key "background".
        /// </summary>
        private string BackgroundSoundId { get { return AudioPrefix + "_background"; } }

        /// <summary>
        /// Preload priorities handed to the audio player: the voice-over clip gets 2, background
        /// music 0 and content clips -1.
        /// </summary>
        private const int DOWNLOAD_PRIORITY_MOUSE_VO = 2;
        private const int DOWNLOAD_PRIORITY_FACT_VO = 1;
        private const int DOWNLOAD_PRIORITY_MUSIC = 0;
        private const int DOWNLOAD_PRIORITY_LAZY_LOAD = -1;

        /// <summary>
        /// Fixed key that does not depend on AudioPrefix, so every environment requests the same
        /// voice-over list.
        /// </summary>
        private string MouseVoKey { get { return "abcmouse_vo_LearningPath_en-US"; } }

        /// <summary>
        /// One-shot listener that PreloadMouseVoComplete invokes and then clears, so it must be
        /// assigned again to hear a later preload.
        /// </summary>
        public Action OnMouseVoPreloadComplete { get; set; }

        #endregion

        #region Controller

        public void StartBackgroundMusic(string environmentKey)
        {
            // Releasing the earlier environment's tagged sounds first keeps them from playing
            // alongside the new ones.
            CancelAllAudio();

            // Must be set before the request, because AssetsKey and BackgroundSoundId are both
            // derived from it, here and again when the response is handled.
            AudioPrefix = environmentKey;

            GetUnityAssets(AssetsKey, SetupAssetsPreloadSuccess, OnUnityAssetsLoadFailure, OnUnityAssetsLoadTimeout);
        }

        private void OnMouseVoAssetsLoadSuccess(IAssetPayload payload)
        {
            Debug.Log(("{0}.OnMouseVoAssetsLoadSuccess(), ASSETS_KEY = {1}".LC_DARK_GREEN().Format(ToString(), AssetsKey)));

            // Voice-over entries map clip keys to paths relative to the CDN content root.
            Dictionary<string, string> assetKVP = payload.ASSET_INFO[this.MouseVoKey];

            List<string> assetKeys = new List<string>(assetKVP.Keys);

            string click_on_the_next_activity = "clickonthenextactivity";

            // Only this one clip is preloaded from the voice-over list; if it is absent,
            // PreloadMouseVoComplete never runs and OnMouseVoPreloadComplete never fires.
            if (assetKVP.ContainsKey(click_on_the_next_activity) == true)
            {
                Debug.Log(("{0}.OnMouseVoAssetsLoadSuccess(), assetKVP.ContainsKey(askjafskjnafsdkjnfdsakjn) = {1}".LC_MAGENTA().Format(ToString(), assetKVP.ContainsKey(click_on_the_next_activity))));

                SoundConfigParamObject _soundConfigParamObject = new SoundConfigParamObject();
                _soundConfigParamObject.m_uniqueId = click_on_the_next_activity;
                _soundConfigParamObject.m_tag = LEARNING_PATH_AUDIO_TAG;
                _soundConfigParamObject.m_groupType = AudioGroupType.CONTENT_AUDIO;
                // The clip URL is the CDN content root followed by the relative path taken from
                // the payload.
                _soundConfigParamObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assetKVP[click_on_the_next_activity];

                UnityAudioPlayerController.instance.PreloadSound(_soundConfigParamObject, PreloadMouseVoComplete, DOWNLOAD_PRIORITY_MOUSE_VO);
            }

            for (int i = 0; i < assetKeys.Count; i++)
            {
                string loopKey = assetKeys[i];

                Debug.Log(("{0}.OnMouseVoAssetsLoadSuccess(), loopKey = {1}".LC_MAGENTA()).Format(ToString(), loopKey));
            }
        }

        private void PreloadMouseVoComplete(bool success, string uniqueId)
        {
            Debug.Log(("{0}.SetupAssetsPreloadSuccess(), success = {1}, uniqueId = {2}".LC_CONDITIONAL(success)).Format(ToString(), success, uniqueId));

            // This runs whether the preload succeeded or failed; the listener is cleared after one
            // call, so a second preload does not invoke it again.
            if(OnMouseVoPreloadComplete != null)
            {
                OnMouseVoPreloadComplete();

                OnMouseVoPreloadComplete = null;
            }
        }

        private void OnMouseVoAssetsLoadFailure()
        {
            Debug.Log(("{0}.StartBackgroundMusic() -> OnMouseVoAssetsLoadFailure(), failed.".LC_RED()).Format(ToString()));
        }

        private void OnMouseVoAssetsLoadTimeout()
        {
            Debug.Log(("{0}.StartBackgroundMusic() -> OnMouseVoAssetsLoadTimeout(), timeout.".LC_RED()).Format(ToString()));
        }

        public void Shutdown()
        {
            CancelAllAudio();
        }

        #endregion

        #region Sound Implementation

        /// <summary>
        /// Returns null when the audio player has no Sound2D under soundKey; content clips are
        /// registered under their asset key and the background under BackgroundSoundId.
        /// </summary>
        public LearningPathSound GetSound(string soundKey)
        {
            Sound2D rawSound = UnityAudioPlayerController.instance.GetSound2D(soundKey);

            if (rawSound == null)
            {
                return null;
            }

            LearningPathSound learningPathSound = LearningPathSound.Create(soundKey, rawSound);

            return learningPathSound;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Static so it can serve both requests. The response reaches onSuccess only when it exists
        /// and reports success, and reaches onFailure otherwise. onFailure and onTimeout are also
        /// passed straight to the service call, so failures at the request level reach them without
        /// going through apiSuccess.
        /// </summary>
        private static void GetUnityAssets(string assetsKey, Action<IAssetPayload> onSuccess, Action onFailure = null, Action onTimeout = null)
        {
            Action<CYDAVIKWebServicesResponse<AssetPayload>> apiSuccess = delegate (CYDAVIKWebServicesResponse<AssetPayload> response)
            {
                if (response != null && response.m_success)
                {
                    onSuccess(response.m_payload);
                }
                else
                {
                    if (onFailure != null)
                    {
                        onFailure();
                    }
                }

                // A static method has no instance ToString, so the class name is written out.
                Debug.Log(("{0}.GetUnityAssets() -> ApiRequestWithEndpoint() success callback, (response.m_success != null) is {1}".LC_CONDITIONAL(response != null)).Format("LearningPathAudioManager", (response != null)));
            };

            WebservicesAssets.Get<CYDAVIKWebServicesResponse<AssetPayload>>(assetsKey, apiSuccess, onFailure, onTimeout);
        }

        private void SetupAssetsPreloadSuccess(IAssetPayload payload)
        {
            Debug.Log(("{0}.SetupAssetsPreloadSuccess(), ASSETS_KEY = {1}".LC_DARK_GREEN()).Format(ToString(), AssetsKey));

            // The payload files its entries under the same key that was requested.
            Dictionary<string, string> assetKVP = payload.ASSET_INFO[this.AssetsKey];

            List<string> assetKeys = new List<string>(assetKVP.Keys);

            // Load the background loop audio. This allows us to start playing audio as soon as possible -- since the background loop sound must be pretty large since its over 60s.
            if (assetKVP.ContainsKey(AUDIO_ASSET_BACKGOUND) == true)
            {
                SoundConfigParamObject _soundConfigParamObject2 = new SoundConfigParamObject();
                _soundConfigParamObject2.m_uniqueId = this.BackgroundSoundId;
                _soundConfigParamObject2.m_tag = LEARNING_PATH_AUDIO_TAG;
                _soundConfigParamObject2.m_groupType = AudioGroupType.BACKGROUND_AUDIO;
                _soundConfigParamObject2.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assetKVP[AUDIO_ASSET_BACKGOUND];

                // Playback starts only from PreloadBackgroundComplete, and only if this preload
                // succeeded.
                UnityAudioPlayerController.instance.PreloadSound(_soundConfigParamObject2, PreloadBackgroundComplete, DOWNLOAD_PRIORITY_MUSIC);
            }

            for (int i = 0; i < assetKeys.Count; i++)
            {
                string loopKey = assetKeys[i];

                Debug.Log(("{0}.SetupAssetsPreloadSuccess(), loopKey = {1}".LC_DARK_GREEN()).Format(ToString(), loopKey));

                // The background entry was already queued above under its own id, so it is skipped
                // here.
                if (loopKey != AUDIO_ASSET_BACKGOUND)
                {
                    SoundConfigParamObject _soundConfigParamObject = new SoundConfigParamObject();
                    // Content clips keep their asset key as unique id, which is the key GetSound
                    // expects.
                    _soundConfigParamObject.m_uniqueId = loopKey;
                    _soundConfigParamObject.m_tag = LEARNING_PATH_AUDIO_TAG;
                    _soundConfigParamObject.m_groupType = AudioGroupType.CONTENT_AUDIO;
                    _soundConfigParamObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assetKVP[loopKey];


                    // Content preloads only log their result; nothing waits on them.
                    Action<bool, string> callback = (success, uniqueId) => {
                        Debug.Log((("{0}.SetupAssetsPreloadSuccess(), success = {1}, uniqueId = {2}").Format(ToString(), success, uniqueId)));
                    };

                    UnityAudioPlayerController.instance.PreloadSound(_soundConfigParamObject, callback, DOWNLOAD_PRIORITY_LAZY_LOAD);
                }
            }

            // The voice-over list is requested only after the environment list succeeded, so a
            // failed or timed-out first request means no voice-over is loaded.
            GetUnityAssets(MouseVoKey, OnMouseVoAssetsLoadSuccess, OnMouseVoAssetsLoadFailure, OnMouseVoAssetsLoadTimeout);
        }

        private void OnUnityAssetsLoadFailure()
        {
            Debug.Log(("{0}.StartBackgroundMusic() -> OnUnityAssetsLoadFailure(), failed.".LC_RED()).Format(ToString()));
        }

        private void OnUnityAssetsLoadTimeout()
        {
            Debug.Log(("{0}.StartBackgroundMusic() -> OnUnityAssetsLoadTimeout(), timeout.".LC_RED()).Format(ToString()));
        }

        private void PreloadBackgroundComplete(bool success, string id)
        {
            Debug.Log(("{0}.PreloadBackgroundComplete(), success is {1}, id = {2}".LC_CONDITIONAL(success)).Format(ToString(), success, id));

            if(success)
            {
                UnityAudioPlayerController.instance.PlaySoundById(this.BackgroundSoundId, null, null, false);
            }
        }

        private void CancelAllAudio()
        {
            // Releases every learning-path sound, background and content alike; both Shutdown and
            // StartBackgroundMusic rely on this.
            UnityAudioPlayerController.instance.ReleaseByTag(LEARNING_PATH_AUDIO_TAG);
        }

        #endregion
    }
}
