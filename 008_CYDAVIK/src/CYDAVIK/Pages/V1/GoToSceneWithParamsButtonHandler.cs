/*
 * Button handler that reads a scene name, a one-entry scene parameter pair, an optional rollover
 * sound and an analytics switch from its parameter map. Holding stops content audio and plays the
 * rollover sound. Clicking sends click analytics when enabled, then requests navigation to the
 * named scene with the parameter pair. HandleParameters must run before a click; otherwise the
 * empty scene name makes the click log an error and do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Pages.V1;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.Pages.V1
{
    [ButtonHandlerClass("GoToSceneWithParams")]
    public class GoToSceneWithParamsButtonHandler : ButtonHandlerAdditionalContentParametersHandler
    {
        private static readonly string SOUND_ROLLOVER_PARAM_KEY = "sound_rollover";
        private static readonly string SCENE_NAME_PARAM_KEY = "scene_name";
        private static readonly string SCENE_PARAMS_VALUE = "parameters_value";
        private static readonly string SCENE_PARAMS_KEY = "parameters_key";

        private string m_sceneName = string.Empty;
        private string m_params = string.Empty;
        private string m_paramsKey = string.Empty;
        private string m_audioKey = string.Empty;
        /// <summary>
        /// Set only when the parameters contain LINK_CLICK_KEY. It stays null otherwise, which
        /// suppresses click analytics.
        /// </summary>
        private System.Action SendLinkClickAnalytics;

        public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
        {
            base.HandleParameters(dynamic_parameters);

            if (dynamic_parameters != null)
            {
                if (dynamic_parameters.ContainsKey(SOUND_ROLLOVER_PARAM_KEY))
                {
                    m_audioKey = dynamic_parameters[SOUND_ROLLOVER_PARAM_KEY];
                    // The command is sent as soon as the key is read, naming this game object as
                    // the button.
                    Transmitter.instance.Send<DynamicPageLoadSoundSC>(new DynamicPageLoadSoundSC(gameObject.name, m_audioKey));
                }
                if (dynamic_parameters.ContainsKey(SCENE_NAME_PARAM_KEY))
                {
                    m_sceneName = dynamic_parameters[SCENE_NAME_PARAM_KEY];
                }
                if (dynamic_parameters.ContainsKey(SCENE_PARAMS_VALUE))
                {
                    m_params = dynamic_parameters[SCENE_PARAMS_VALUE];
                }
                if (dynamic_parameters.ContainsKey(SCENE_PARAMS_KEY))
                {
                    m_paramsKey = dynamic_parameters[SCENE_PARAMS_KEY];
                }
                if (dynamic_parameters.ContainsKey(LINK_CLICK_KEY))
                {
                    SendLinkClickAnalytics = SendClickAnalytics;
                }
            }
        }

        public override void OnHold(GameObject sender)
        {
            // Content audio is stopped first so the rollover sound does not overlap it. With no
            // rollover key, the empty default key is passed.
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            UnityAudioPlayerController.instance.PlaySoundById(m_audioKey);
        }

        public override void OnButtonClicked(GameObject sender)
        {
            if (string.IsNullOrEmpty(m_sceneName))
            {
                Debug.LogError("Can't load scene without a scene name");
                return;
            }
            // A missing value or key only warns. For example, value "7" with no key still sends
            // {"": "7"}.
            if (string.IsNullOrEmpty(m_params))
            {
                Debug.LogWarning("No scene parameter found");
            }

            if (string.IsNullOrEmpty(m_paramsKey))
            {
                Debug.LogWarning("No scene param key found");
            }

            var sceneParams = new Dictionary<string, string> { { m_paramsKey, m_params } };

            // Analytics fire only after the scene name check passes, just before the navigation
            // request.
            if (SendLinkClickAnalytics != null)
            {
                SendLinkClickAnalytics();
            }

            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(m_sceneName, sceneParams));
        }

    }
}
