using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Newtonsoft.Json;

using LinguaFranca = global::Core.Localization.LinguaFranca.Runtime;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.WebServices.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.UnityAudio.V1
{
    /// <summary>
    /// Wrapper to <see cref="UnityAudioPlayerController"/> to add functionality to retrieve localized audio resources.
    /// 
    /// In order to play localized audio, an additional resource will be required, called KeyToUrlMap.
    /// First the aplication must request for that resource, by sending one of two commands:
    /// 
    /// 1) <see cref="ResourceEnumerateSC"/> (recommended) that automatically requests all the KeyToUrlMaps needed from the service
    /// 2) <see cref="CYDAVIK.ResourceEnumerate.ResourceRequestSC"/> that requests a KeyToUrlMap on exact localized context. It should be used when the application needs to reload
    /// the full localization map anytime the app changes language, which is not the case of Applications made with Progression 3.1 Framework.
    /// 
    /// Then the applications can play a localized sound. Currently, this class offers the following functions:
    /// 
    /// - <see cref="PreloadSound(SoundConfigParamObject, Action{bool, string})"/>
    /// - <see cref="PlaySound(SoundConfigParamObject, Sound2D.SoundStartedPlaying, Action{bool, string})"/>
    /// - <see cref="PlayPlaylist(SoundConfigParamObject[], Action{bool})"/>
    /// - <see cref="PlaySoundByUid(string, string, Sound2D.SoundStartedPlaying, Action{bool, string})"/>
    /// - <see cref="StopSound(string, string)"/>
    /// - <see cref="PauseSound(string, string)"/>
    /// 
    /// Examples of usage:
    /// 
    /// - UnityAudioPlayerLocalized.instance.PlaySound(SoundConfigParamObject.CreateSoundParamConfig("testSong", "dynamic", 0, 1, 0));
    /// </summary>
    public class UnityAudioPlayerLocalized : MonoBehaviour
    {
        /// <summary>
        /// the singletonInstance variable that stores the single instance of bgm wrapper
        /// </summary>
        private static UnityAudioPlayerLocalized m_instance = null;

        /// <summary>
        /// Name of the Resources text asset read by LoadInitRequestData; it must deserialize to a
        /// map of language iso code to an array of context names.
        /// </summary>
        [SerializeField]
        private string m_initKeyToUrlConfigFilename = "LocalizedAudioConfig";

        /// <summary>
        /// Keyed by "context_iso" as built by CombineContextAndLanguage; each value maps an audio
        /// key to a partial path that is later appended to the CDN root.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_keyToUrlMaps = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Sets up the wrapper singleton instance.
        /// </summary>
        public static UnityAudioPlayerLocalized instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Overwrites MonoBehaviour's Awake function, sets up singleton instance so that there
        /// is only one instance of this wrapper, destroys object if another instance is found.
        /// </summary>
        private void Awake()
        {
            if (m_instance != null)
            {
                // Only the duplicate GameObject is destroyed; the listener added below still
                // registers first and is removed again in OnDestroy.
                Destroy(this.gameObject);
            }
            else
            {
                m_instance = this;
                DontDestroyOnLoad(this.gameObject);
            }

            // Each ResourceEnumerateSC starts a fresh load of the init maps, whose result replaces
            // the whole map cache.
            Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
        }

        /// <summary>
        /// Request of all KeyToUrlMaps available for this client.
        /// </summary>
		public void HandleSC(ResourceEnumerateSC command)
        {
            StartCoroutine(LoadInitRequestData());
        }

        /// <summary>
        /// Wrapper to preload sound. Returns fallback URL if <see cref="LinguaFranca.TranslationManager.localizedLanguage"/> is not available.
        /// </summary>
        public void PreloadSound(SoundConfigParamObject config, Action<bool, string> wasItLoadedCallback)
        {
            if (config == null || string.IsNullOrEmpty(config.m_localizedKey) || string.IsNullOrEmpty(config.m_localizationContext))
            {
                if (wasItLoadedCallback != null)
                {
                    wasItLoadedCallback(false, null);
                }
                return;
            }

            Action<string, bool> callback = delegate (string url, bool fallbackUsed)
            {
                // The uid carries the language that actually resolved, so preloading the same key
                // in the localized and in the fallback language gives two separate sounds.
                string uid = CombineFullAudioKey(config.m_localizedKey, config.m_localizationContext, GetLanguage(fallbackUsed));

                if (!string.IsNullOrEmpty(url))
                {
                    SoundConfigParamObject localizedSoundConfig = GenerateSoundConfig(config, uid, url);
                    UnityAudioPlayerController.instance.PreloadSound(localizedSoundConfig, wasItLoadedCallback);
                }
                else
                {
                    if (wasItLoadedCallback != null)
                    {
                        // The uid is still reported on failure so the caller can tell which key
                        // and language were missing; for an invalid config the uid is null
                        // instead.
                        wasItLoadedCallback(false, uid);
                    }
                }
            };

            GetUrl(config.m_localizedKey, config.m_localizationContext, callback);
        }

        /// <summary>
        /// Wrapper to play sound. Returns fallback URL if <see cref="LinguaFranca.TranslationManager.localizedLanguage"/> is not available.
        /// </summary>
        /// <remarks>
        /// Nothing will be played if there is no sound matching the <paramref name="config"/> request.
        /// </remarks>
        public void PlaySound(SoundConfigParamObject config, Sound2D.SoundStartedPlaying startCallback = null, Action<bool, string> requestCallback = null)
        {
            if (config == null || string.IsNullOrEmpty(config.m_localizedKey) || string.IsNullOrEmpty(config.m_localizationContext))
            {
                if (requestCallback != null)
                {
                    requestCallback(false, null);
                }
                return;
            }

            Action<string, bool> callback = delegate (string url, bool fallbackUsed)
            {
                string uid = CombineFullAudioKey(config.m_localizedKey, config.m_localizationContext, GetLanguage(fallbackUsed));

                if (!string.IsNullOrEmpty(url))
                {
                    SoundConfigParamObject localizedSoundConfig = GenerateSoundConfig(config, uid, url);
                    // requestCallback is passed on to the controller, so after this point the
                    // controller, not this class, reports success.
                    UnityAudioPlayerController.instance.PlaySound(localizedSoundConfig, startCallback, requestCallback);
                }
                else
                {
                    if (requestCallback != null)
                    {
                        requestCallback(false, uid);
                    }
                }
            };

            GetUrl(config.m_localizedKey, config.m_localizationContext, callback);
        }

        /// <summary>
        /// Wrapper to play a sound that was loaded with this class. 
        /// This will result in an attempt to find a sound that matches the parameters given. If no such sound was loaded with this class, nothing will play.
        /// 
        /// This function should be called after PreloadSound was called.
        /// 
        /// Examples of usage:
        /// 
        /// PlaySoundByUID(audioKey, localizationContext);
        /// </summary>
        public void PlaySoundByUid(string audioKey, string localizationContext, Sound2D.SoundStartedPlaying startCallback = null, Action<bool, string> requestCallback = null)
        {
            string uid;
            // The uid is rebuilt from the cached maps, so this only works once the map holding the
            // key is cached; the localized language is tried before the fallback.
            if(TryGetFullAudioKey(out uid, audioKey, localizationContext))
            {
                UnityAudioPlayerController.instance.PlaySoundById(uid, startCallback, requestCallback);
            }
            else
            {
                if (requestCallback != null)
                {
                    requestCallback(false, null);
                }
            }
        }

        /// <summary>
        /// Plays the audio config while adding paths to config.
        /// </summary>
        /// <param name="configs">Configs.</param>
        /// <param name="finishedCallback">Finished callback.</param>
        public void PlayPlaylist(SoundConfigParamObject[] configs, Action<bool> finishedCallback = null)
        {
            if (configs == null || configs.Length == 0)
            {
                if (finishedCallback != null)
                {
                    finishedCallback(false);
                }
                return;
            }

            // Every GetUrl call ends in exactly one callback, with a url or null, so counting
            // callbacks to length tells when every lookup is done, whatever order they finish in.
            int completions = 0;
            int length = configs.Length;
            // Because some paths may fail, need at least an array of same length
            // which will renew with new configs as we acquire localized paths.

            SoundConfigParamObject[] completedConfigs = new SoundConfigParamObject[length];
            for (int i = 0; i < length; i++)
            {
                // index is a copy made for this iteration, so each callback writes into its own
                // slot of completedConfigs.
                int index = i;
                // A null entry in configs throws here, and callbacks already started for earlier
                // entries then never reach the count.
                string audioKey = configs[i].m_localizedKey;
                string localizationContext = configs[i].m_localizationContext;
                SoundConfigParamObject config = configs[i];

                Action<string, bool> callback = delegate (string url, bool fallbackUsed)
                {
                    // If we have a valid path then 
                    // create a new config with that path
                    if (!string.IsNullOrEmpty(url))
                    {
                        string uid = CombineFullAudioKey(audioKey, localizationContext, GetLanguage(fallbackUsed));
                        SoundConfigParamObject localizedSoundConfig = GenerateSoundConfig(config, uid, url);
                        completedConfigs[index] = localizedSoundConfig;
                    }
                    // Count this config as done, as it either has
                    // a new path or just the one the config first came with.
                    completions++;

                    // Once all completions have fired, filter out 
                    // anything that wasn't added to completed configs
                    // then play. Otherwise the UPAC will try and attempt 
                    // to create a sound when the old path isn't available.
                    if (completions == length)
                    {
                        // Playlist order follows the input order, not the order in which lookups
                        // finished; keys with no url are just left out.
                        List<SoundConfigParamObject> validConfigs = new List<SoundConfigParamObject>();
                        for (int j = 0; j < completedConfigs.Length; j++)
                        {
                            if (completedConfigs[j] != null)
                            {
                                validConfigs.Add(completedConfigs[j]);
                            }
                        }
                        // An empty configs array returns early above, so finishedCallback is
                        // always answered.
                        UnityAudioPlayerController.instance.PlayPlaylist(validConfigs, finishedCallback, true);
                    }
                };

                GetUrl(audioKey, localizationContext, callback);
            }
        }

        /// <summary>
        /// Wrapper method to stop a sound that was played with this class. 
        /// This will result in an attempt to find a sound that matches the parameters given. If no such sound was loaded with this class, nothing will happen.
        /// 
        /// This function should be called after PlaySound was called.
        /// 
        /// Examples of usage:
        /// 
        /// StopSound(audioKey, localizationContext);
        /// </summary>
        public void StopSound(string audioKey, string localizationContext)
        {
            string uid;
            if(TryGetFullAudioKey(out uid, audioKey, localizationContext))
            {
                UnityAudioPlayerController.instance.StopSound(uid);
            }
        }

        /// <summary>
        /// Wrapper method to pause a sound that was played with this class. 
        /// This will result in an attempt to find a sound that matches the parameters given. If no such sound was loaded with this class, nothing will happen.
        /// 
        /// This function should be called after PlaySound was called.
        /// 
        /// Examples of usage:
        /// 
        /// PauseSound(audioKey, localizationContext);
        /// </summary>
        public void PauseSound(string audioKey, string localizationContext)
        {
            string uid;
            if(TryGetFullAudioKey(out uid, audioKey, localizationContext))
            {
                UnityAudioPlayerController.instance.PauseSound(uid);
            }
        }

        /// <summary>
        /// Generates the sound's complementary URL to be appended to the WebService domain.
        /// </summary>
        private void GetUrl(string audioKey, string localizationContext, Action<string, bool> callback)
        {
            // Used on the second try with the fallback language; a miss here reports null with
            // fallbackUsed true.
            Action<Dictionary<string, string>> fallbackCallback = delegate (Dictionary<string, string> map)
            {
                string url;
                if (map != null && map.TryGetValue(audioKey, out url))
                {
                    if (callback != null)
                    {
                        url = ConcatenateFullUrl(url);
                        callback(url, true);
                    }
                }
                else
                {
                    // A miss reports null so callers waiting on exactly one reply, such as
                    // PlayPlaylist's count, still progress.
                    if (callback != null)
                        callback(null, true);
                }
            };

            Action<Dictionary<string, string>> firstCallback = delegate (Dictionary<string, string> map)
            {
                string url;
                // A hit in the localized map is reported with fallbackUsed false, so the uid is
                // built with the localized language.
                if (map != null && map.TryGetValue(audioKey, out url))
                {
                    if (callback != null)
                    {
                        url = ConcatenateFullUrl(url);
                        callback(url, false);
                    }
                }
                else
                {
                    // A miss in the localized map moves on to the fallback language; when the app
                    // is not localized both languages are the default, so the same map is checked
                    // twice.
                    GetKeyToUrlMap(localizationContext, GetLanguage(true), fallbackCallback);
                }
            };

            GetKeyToUrlMap(localizationContext, GetLanguage(false), firstCallback);
        }

        /// <summary>
        /// Generates the complete URL, concatenating the cdn_content_root_url WebService domain with the sound.        
        /// </summary>
        private string ConcatenateFullUrl(string partialUrl)
        {
            return WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + partialUrl;
        }

        private void GetKeyToUrlMap(string localizationContext, string language, Action<Dictionary<string, string>> callback)
        {
            string combinedContext = CombineContextAndLanguage(localizationContext, language);

            Dictionary<string, string> value;
            if (m_keyToUrlMaps != null && m_keyToUrlMaps.TryGetValue(combinedContext, out value))
            {
                if (callback != null)
                {
                    callback(value);
                }
            }
            else
            {
                // A cache miss requests from the server; a map that succeeds there is cached, a
                // failure is not, so it will be requested again next time.
                ApiRequestKeyToUrlMap(combinedContext, callback);
            }
        }

        private void ApiRequestKeyToUrlMap(string key, Action<Dictionary<string, string>> callback)
        {
            Action<CYDAVIKWebServicesResponse<AssetPathPayload>> successCallback = delegate (CYDAVIKWebServicesResponse<AssetPathPayload> response)
            {
                Dictionary<string, string> assetInfo;
                if (response != null && response.m_success && response.m_payload != null && response.m_payload.assetInfo != null && response.m_payload.assetInfo.TryGetValue(key, out assetInfo) && assetInfo != null)
                {
                    // A map added while the request was in flight is kept, not overwritten, but
                    // the caller still receives this response's map.
                    if (!m_keyToUrlMaps.ContainsKey(key))
                    {
                        m_keyToUrlMaps.Add(key, assetInfo);
                    }

                    callback(assetInfo);
                }
                else
                {
                    callback(null);
                }
            };

            Action failureCallback = delegate ()
            {
                callback(null);
            };

            // failureCallback is passed for both failure slots of Get, so every failure kind
            // answers the caller with null.
            WebservicesAssets.Get<CYDAVIKWebServicesResponse<AssetPathPayload>>(key, successCallback, failureCallback, failureCallback);
        }

        private IEnumerator LoadInitRequestData()
        {
            ResourceRequest request = Resources.LoadAsync<TextAsset>(m_initKeyToUrlConfigFilename);
            yield return request;

            // A missing asset, empty text or bad JSON only logs and leaves the current map cache
            // as it is.
            if (request.isDone && request.asset != null)
            {
                TextAsset textAsset = request.asset as TextAsset;
                if (textAsset != null && !string.IsNullOrEmpty(textAsset.text))
                {
                    Dictionary<string, string[]> data = null;
                    try
                    {
                        data = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(textAsset.text);
                    }
                    catch (Exception e)
                    {
                        data = null;
                        Debug.LogException(e);
                    }
                    if (data != null)
                    {
                        ApiRequestInitKeyToUrlMaps(data);
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// This parser will combine multiple 
        /// context into a single resource request, then select a particular one.
        /// 
        /// As an example, the callback for this function will return a dictionary with keys not containing the language isocode from
        /// the request, but only the local context keys with their corresponding URL paths.
        /// </summary>
        private void ApiRequestInitKeyToUrlMaps(Dictionary<string, string[]> languagesWithContexts)
        {
            List<string> requestCombinedKeyList = new List<string>();

            foreach (KeyValuePair<string, string[]> isoCodeToContexts in languagesWithContexts)
            {
                if (isoCodeToContexts.Value != null)
                {
                    for (int i = 0; i < isoCodeToContexts.Value.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(isoCodeToContexts.Value[i]))
                        {
                            string combinedContext = CombineContextAndLanguage(isoCodeToContexts.Value[i], isoCodeToContexts.Key);
                            requestCombinedKeyList.Add(combinedContext);
                        }
                    }
                }
            }

            // Nothing is sent when no usable context is listed, so the existing cache stays.
            if (requestCombinedKeyList.Count == 0)
            {
                return;
            }

            // One request for all combined keys; the response keys are expected in the same
            // "context_iso" form that GetKeyToUrlMap looks up.
            WebservicesAssets.Get<CYDAVIKWebServicesResponse<AssetPathPayload>>(requestCombinedKeyList, OnInitRequestSuccess, OnInitRequestFailure, null);
        }

        private void OnInitRequestSuccess(CYDAVIKWebServicesResponse<AssetPathPayload> response)
        {
            if (response != null && response.m_success && response.m_payload != null && response.m_payload.assetInfo != null)
            {
                // The whole cache is replaced, so maps cached earlier on demand are dropped unless
                // the response also contains them.
                m_keyToUrlMaps = response.m_payload.assetInfo;
            }
            else
            {
                Debug.LogError("UnityAudioPlayerLocalized.OnInitRequestFailure");
            }
        }

        private void OnInitRequestFailure()
        {
            Debug.LogError("UnityAudioPlayerLocalized.OnInitRequestSuccess error");
        }

        private static SoundConfigParamObject GenerateSoundConfig(SoundConfigParamObject toCopy, string uid, string url)
        {
            // Works on a copy, so the caller's config keeps its unlocalized key and may be reused.
            SoundConfigParamObject ret = toCopy.Copy();
            ret.m_uniqueId = uid;
            ret.m_pathToClip = url;
            return ret;
        }

        private static string CombineContextAndLanguage(string context, string language)
        {
            // Example: context "dynamic" and language "en" give "dynamic_en".
            return string.Format("{0}_{1}", context, language);
        }

        private static string CombineFullAudioKey(string audioId, string context, string language)
        {
            // Example: audio "testSong", context "dynamic" and language "en" give
            // "testSong_dynamic_en". Underscores inside parts are not escaped, so different inputs
            // can give the same key.
            return string.Format("{0}_{1}", audioId, CombineContextAndLanguage(context, language));
        }

        private string GetLanguage(bool useFallback)
        {
            Language language;
            if (useFallback)
            {
                // Fallback means the default language only while localized; when not localized
                // both branches return the same language, because localized and default are then
                // the same choice.
                if (LinguaFranca.TranslationManager.instance.isLocalized)
                {
                    language = LinguaFranca.TranslationManager.instance.defaultLanguage;
                }
                else
                {
                    language = LinguaFranca.TranslationManager.instance.localizedLanguage;
                }
            }
            else
            {
                if (LinguaFranca.TranslationManager.instance.isLocalized)
                {
                    language = LinguaFranca.TranslationManager.instance.localizedLanguage;
                }
                else
                {
                    language = LinguaFranca.TranslationManager.instance.defaultLanguage;
                }
            }

            return LanguageConverter.ToIsoCode(language);
        }

        private bool TryGetFullAudioKey(out string result, string audioId, string context)
        {
            string combinedContext = CombineContextAndLanguage(context, GetLanguage(false));
            Dictionary<string, string> value = null;
            // Only the key's presence is checked, not its url, so a key mapped to an empty path
            // still yields a uid.
            if (m_keyToUrlMaps != null && m_keyToUrlMaps.TryGetValue(combinedContext, out value) && value.ContainsKey(audioId))
            {
                result = CombineFullAudioKey(audioId, context, GetLanguage(false));
                return true;
            }

            combinedContext = CombineContextAndLanguage(context, GetLanguage(true));
            value = null;
            if (m_keyToUrlMaps != null && m_keyToUrlMaps.TryGetValue(combinedContext, out value) && value.ContainsKey(audioId))
            {
                result = CombineFullAudioKey(audioId, context, GetLanguage(true));
                return true;
            }

            result = null;
            return false;
        }

    }
}
