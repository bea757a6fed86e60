/*
 * Page base that takes a BasePageContent and applies it in order. Base parameters come first
 * (persistence, shell panel, buttons, analytics event, audio). Dynamic parameters then go to every
 * IAdditionalContentParametersHandler on the matched objects, followed by ParametersHandled and
 * the page view event. The view event is logged at most once per enable cycle, guarded by a flag
 * that OnDisable resets. Audio is fetched by key from the web service, and each returned asset
 * that has a matching audio config is preloaded through UnityAudioPlayerController.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using static CYDAVIK.UnityAudio.V1.Sound2D;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.Pages.V1
{
    /// <summary>
    /// Common information that a page shell will always have in common to support page transitions and basic analytics
    /// functionality
    /// </summary>
    public class BasePageWithParameters : BasePage, IAdditionalContentParametersHandler
    {
        protected const string ARGUMENTS = "arguments";

        /// <summary>
        /// Set when the view event is logged and cleared in OnDisable.
        /// </summary>
        private bool m_analyticsWasSent = false;
        protected bool m_isPersistent;
        private ViewAnalyticsEvent m_viewAnalyticsEvent;

        protected Dictionary<string, BasePageAudio> m_audio;
        protected string m_audioAssetsKey;
        private bool m_stopLoadingIndicator = true;

        protected SoundFinishedPlaying m_soundFinished;
        protected SoundStartedPlaying m_soundStarted;
        protected SoundStoppedPlaying m_soundStopped;
        private bool m_hasShell = true;

        protected void SetAnalyticsWasSent(bool bAnalyticsWasSent)
        {
            m_analyticsWasSent = bAnalyticsWasSent;
        }

        /// <summary>
        /// On a re-enable (available already true), the page resends its shell state, refetches
        /// audio and logs the view again. On the first enable, only non-persistent pages try to log
        /// here, and nothing is sent while no view event is set.
        /// </summary>
        protected virtual void OnEnable()
        {

            if (available)
            {
                Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(m_hasShell));
                GetAudioAssets();
                SendPageViewAnalytics();
            }
            else if (!m_isPersistent)
            {
                SendPageViewAnalytics();
            }
            
            available = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            m_analyticsWasSent = false;
        }

        protected virtual void OnDestroy()
        {

        }

        protected void SendPageViewAnalytics()
        {
            // The flag is set before logging, so a repeat call within the same enable cycle does
            // nothing.
            if (m_viewAnalyticsEvent != null)
            {
                if (!m_analyticsWasSent)
                {
                    m_analyticsWasSent = true;
                    AnalyticsReceiver.instance.LogEvent(m_viewAnalyticsEvent);
                }
            }
        }

        public virtual void AddAdditionalData(BasePageContent basePageContent)
        {
            // Base parameters are applied first, so persistence and the view event are in place
            // before handlers run and before the view event is sent at the end.
            if (basePageContent != null && basePageContent.m_baseParameters != null)
            {
                HandleBaseParameters(basePageContent.m_baseParameters);
            }

            // Keyed by GameObject, so each object receives one content entry. Dictionary.Add
            // throws on a repeated key, for example a second "self" entry.
            Dictionary<GameObject, BaseAdditionalContent> objectsToLookFor = new Dictionary<GameObject, BaseAdditionalContent>();
            if (basePageContent != null && basePageContent.m_additionalContent != null)
            {
                foreach (BaseAdditionalContent additionalContent in basePageContent.m_additionalContent)
                {
                    if (additionalContent.m_hierarchyPath != null)
                    {
                        if (additionalContent.m_hierarchyPath.Equals("self"))
                        {
                            objectsToLookFor.Add(gameObject, additionalContent);
                        }
                        else
                        {
                            Transform foundTransform = transform.Find(additionalContent.m_hierarchyPath);
                            // The last path segment is taken as the object name; for example,
                            // "Panel/Buttons/Play" gives "Play".
                            var name = additionalContent.m_hierarchyPath.Substring(additionalContent.m_hierarchyPath.LastIndexOf("/") + 1);
                            if (foundTransform == null)
                            {
                                continue;
                            }

                            // Every descendant of the found object's parent, inactive ones
                            // included, whose name matches is collected. Same-named objects under
                            // that parent all receive this entry, and an object added earlier
                            // keeps its first entry.
                            if (foundTransform.parent != null)
                            {
                                var parent = foundTransform.parent.gameObject;
                                var potentialParents = parent.GetComponentsInChildren<Transform>(true);
                                foreach (var potentialParent in potentialParents)
                                {
                                    if (potentialParent.name == name && !objectsToLookFor.ContainsKey(potentialParent.gameObject))
                                    {
                                        objectsToLookFor.Add(potentialParent.gameObject, additionalContent);
                                    }
                                }
                            }
                            else
                            {
                                objectsToLookFor.Add(foundTransform.gameObject, additionalContent);
                            }
                        }
                    }
                }

                foreach (var objectToLookFor in objectsToLookFor)
                {
                    // Entries without dynamic parameters are skipped. Every matching component on
                    // the object receives the same dictionary, including this page itself for
                    // "self".
                    if (objectToLookFor.Value.m_dynamicParameters != null)
                    {
                        var handlers = objectToLookFor.Key.GetComponents<IAdditionalContentParametersHandler>();
                        foreach (var handler in handlers)
                        {
                            handler.HandleParameters(objectToLookFor.Value.m_dynamicParameters);
                        }
                    }
                }

                // Runs only when additional content was present.
                ParametersHandled();
            }
            else
            {
                Debug.LogWarningFormat("No AdditionalData found for {0}", gameObject.name);
            }
            
            // Pages carrying a PersistentScene component do not send the view event here.
            if (transform.GetComponent<PersistentScene>() == null)
            {
                SendPageViewAnalytics();
            }
            
        }

        public virtual void HandleParameters(Dictionary<string, string> dynamicParameters)
        {
        }

        /// <summary>
        /// Called when all parameters are handled on a Page
        /// </summary>
        protected virtual void ParametersHandled()
        {
            
        }

        /// <summary>
        /// Handle a BasePage's Base Parameters
        /// </summary>
        /// <param name="parameters"></param>
        protected virtual void HandleBaseParameters(BasePageParameters parameters)
        {
            // The caller only calls this with non-null parameters.
            m_isPersistent = parameters.m_isPersistent;
            m_viewAnalyticsEvent = parameters.m_analytics;
            m_audio = parameters.m_audio;
            m_audioAssetsKey = parameters.m_audioAssetsKey;
            m_hasShell = parameters.m_hasShell;
            m_stopLoadingIndicator = parameters.m_stopLoadingIndicator;
            
            // Only non-persistent pages change the shell panel here; persistent ones do it in
            // OnEnable.
            if (!m_isPersistent)
            {
                Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(parameters.m_hasShell));
            }

            foreach (var buttonParent in parameters.m_buttonParents)
            {
                AddHandlerToAndRegisterButtons(buttonParent);
            }

            // Makes the page's buttons transparent, then highlights them one after another in a
            // coroutine.
            if (parameters.m_highlightInOrder)
            {
                SetAlphaToObjects(buttons);
                StartCoroutine(HighlightButtonsFromLeftToRight(false));
            }

            // Persistent pages skip this fetch; they fetch in OnEnable when re-enabled.
            if (!string.IsNullOrEmpty(m_audioAssetsKey) && !m_isPersistent)
            {
                GetAudioAssets();
            }
        }

        /// <summary>
        /// Call the web service routine for getting a 'group' of assets by key
        /// </summary>
        protected void GetAudioAssets()
        {
            if (string.IsNullOrEmpty(m_audioAssetsKey))
            {
                return;
            }

            // The response goes to OnReceivedData and a failure goes to OnGetAssetsFailed.
            WebservicesAssets.Get<CYDAVIKWebServicesResponse<GetAssetsPayload>>( m_audioAssetsKey,
                OnReceivedData, OnGetAssetsFailed, null );
        }
        
        protected virtual void OnGetAssetsFailed()
        {
            Debug.LogError("Failed to get assets for BasePageWithParameters");        
        
            // The loading indicator is hidden only when the parameters allow it; the default is
            // true.
            if (m_stopLoadingIndicator)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator( false , null );

            }
        }
        
        protected virtual void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            // The indicator is hidden before the checks below, so a response for a destroyed or
            // inactive page still clears it.
            if (m_stopLoadingIndicator)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator( false , null );
            }

            // this == null uses Unity's destroyed-object equality, which catches a response that
            // arrives after the page is gone.
            if (string.IsNullOrEmpty(m_audioAssetsKey) || !response.m_success || this == null || !this.gameObject.activeInHierarchy)
            {
                return;
            }

            // Assets are looked up by the same key. Each entry maps a sound name to a path that is
            // appended to the CDN root. Only names that also appear in m_audio are preloaded.
            Dictionary<string, string> assets = response.m_payload.m_assets[m_audioAssetsKey];
            foreach (var kvp in assets)
            {
                var paramObject = new SoundConfigParamObject();
                paramObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + kvp.Value;
                if (m_audio != null && m_audio.ContainsKey(kvp.Key))
                {
                    var audio = m_audio[kvp.Key];
                    paramObject.m_isStreamed = audio.m_isStreamed;
                    paramObject.m_isLooped = audio.m_isLooped;
                    paramObject.m_isPlayOnAwake = audio.m_isPlayOnAwake;
                    paramObject.m_destroyAfterPlaying = audio.m_destroyAfterPlaying;
                    paramObject.m_isKeepAlive = audio.m_isKeepAlive;
                    paramObject.m_isPlayedThroughSceneLoad = audio.m_isPlayedThroughSceneLoad;
                    paramObject.m_isPlayOnLoad = audio.m_isPlayOnLoad;

                    // Enum.Parse matches the name case-sensitively and throws on an unknown group
                    // name.
                    AudioGroupType groupType = (AudioGroupType) Enum.Parse(typeof (AudioGroupType),
                        audio.m_groupType);
                    paramObject.m_groupType = groupType;
                    paramObject.m_volume = audio.m_volume;
                    paramObject.m_pitch = audio.m_pitch;
                    paramObject.m_delay = audio.m_delay;
                    paramObject.m_uniqueId = audio.m_uniqueID;
                    // Subclasses can change or replace the config by ref before it is preloaded.
                    ModifyParamsOnSoundConfig(ref paramObject, kvp);
                    UnityAudioPlayerController.instance.PreloadSound(paramObject, OnSoundLoaded, 0);
                }
            }
        }        
        /// <summary>
        /// Empty hook called by the audio controller when a preload finishes.
        /// </summary>
        protected virtual void OnSoundLoaded(bool succes, string id)
        {
            
        }
        
        protected virtual void ModifyParamsOnSoundConfig(ref SoundConfigParamObject paramObject, KeyValuePair<string, string> kvp)
        {
            
        }
    }
}
