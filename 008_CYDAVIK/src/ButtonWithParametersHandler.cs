/*
 * Turns a button's string parameter map into scene, popup, analytics and audio settings, then acts
 * on them when the button is tapped or held. HandleParameters must run first. It fills the
 * protected fields and, for each plain sound key, sends a command naming this game object and the
 * key. A tap sends click analytics, plays tap audio, then shows a popup and requests scene
 * navigation, each only when its settings are present, so one tap can do both. Audio comes from a
 * deserialized config object when one is given, otherwise from the plain sound keys.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using CYDAVIK.Pages.V1;
using CYDAVIK.UnityAudio.V1;
using Loader = CYDAVIK.Core.V1.Frameworks.Serialization.Loader;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

[ButtonHandlerClass("ButtonWithParameters")]
public class ButtonWithParametersHandler : ButtonHandlerAdditionalContentParametersHandler
{
    public const string SOUND_TAP_PARAM_KEY = "sound_tap";
    public const string SOUND_HOLD_PARAM_KEY = "sound_hold";
    public const string SCENE_NAME_PARAM_KEY = "scene_name";
    public const string SCENE_PARAMS_VALUE = "parameters_value";
    public const string SCENE_PARAMS_KEY = "parameters_key";
    public const string POPUP_NAME_PARAM_KEY = "popup_name";
    public const string POPUP_TYPE_PARAM_KEY = "popup_type";
    public const string POPUP_TYPE_NAMESPACE = "CYDAVIK.DalneTia.Popups.";
    public const string AUDIO_WAIT_KEY = "audio_wait";
    public const string BASE_AUDIO_HOLD_KEY = "audio_config_hold";
    public const string BASE_AUDIO_TAP_KEY = "audio_config_tap";

    protected string m_sceneName = string.Empty;
    protected string m_popupName = string.Empty;
    protected string m_popupType = string.Empty;
    protected string m_params = string.Empty;
    protected string m_paramsKey = string.Empty;

    /// <summary>
    /// Filled by splitting sound_hold on ';'. It stays null when no hold sound key was read, and
    /// OnHold then plays nothing from it.
    /// </summary>
    protected string[] m_audioHoldKey;
    protected string m_audioTapKey = string.Empty;
    /// <summary>
    /// When true, PlayAudio skips a key that is already playing, so repeated taps do not stack the
    /// same sound.
    /// </summary>
    protected bool m_waitForAudio;

    protected SoundConfigParamObject m_baseAudioHold;
    protected SoundConfigParamObject m_baseAudioTap;

    private const bool LOG_EXTRACTIONS = false;


    public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
    {
        base.HandleParameters(dynamic_parameters);

        if (dynamic_parameters != null)
        {
            // A missing key leaves its field at its current value, so a later call only overwrites
            // what its map names.
            TryExtractString(dynamic_parameters, SCENE_NAME_PARAM_KEY, ref m_sceneName);
            TryExtractString(dynamic_parameters, POPUP_NAME_PARAM_KEY, ref m_popupName);
            TryExtractString(dynamic_parameters, POPUP_TYPE_PARAM_KEY, ref m_popupType);
            TryExtractString(dynamic_parameters, SCENE_PARAMS_VALUE, ref m_params);
            TryExtractString(dynamic_parameters, SCENE_PARAMS_KEY, ref m_paramsKey);
            TryExtractString(dynamic_parameters, LINK_CLICK_KEY, ref m_clickAnalytics);
            TryExtractString(dynamic_parameters, LINK_HOLD_KEY, ref m_holdAnalytics);
            // The value is parsed as JSON, so "true" or "false" works. An unparsable value is
            // logged and m_waitForAudio keeps its value.
            TryExtractParameter(dynamic_parameters, AUDIO_WAIT_KEY, ref m_waitForAudio);

            // A hold config takes precedence: sound_hold is only read and sent when
            // audio_config_hold is absent or fails to parse. A JSON "null" still counts as found,
            // which leaves the config null and also skips sound_hold.
            if (!TryExtractParameter(dynamic_parameters, BASE_AUDIO_HOLD_KEY, ref m_baseAudioHold))
            {
                string audioHoldStr = string.Empty;
                if (TryExtractString(dynamic_parameters, SOUND_HOLD_PARAM_KEY, ref audioHoldStr))
                {
                    LoadAudioHold(audioHoldStr);
                }
            }

            // Tap audio follows the same precedence. sound_tap is stored straight into
            // m_audioTapKey and sent only when there is no usable audio_config_tap.
            if (!TryExtractParameter(dynamic_parameters, BASE_AUDIO_TAP_KEY, ref m_baseAudioTap))
            {
                if (TryExtractString(dynamic_parameters, SOUND_TAP_PARAM_KEY, ref m_audioTapKey))
                {
                    LoadAudioTap();
                }
            }
        }
    }
    /// <summary>
    /// Returns false and leaves result untouched when the map is null, the key is null or empty, or
    /// the key is absent. Otherwise it copies the stored value, which may itself be empty.
    /// </summary>
    protected bool TryExtractString(Dictionary<string, string> dynamicParameters, string key, ref string result)
    {
        if (dynamicParameters == null || string.IsNullOrEmpty(key) || !dynamicParameters.ContainsKey(key))
        {
            return false;
        }

        result = dynamicParameters[key];

        return true;
    }
    /// <summary>
    /// Deserializes the stored string as JSON into T. On a parse exception it logs and returns
    /// false; the assignment never runs, so result keeps its prior value.
    /// </summary>
    protected bool TryExtractParameter<T>(Dictionary<string, string> dynamicParameters, string key, ref T result)
    {
        if (dynamicParameters == null || string.IsNullOrEmpty(key) || !dynamicParameters.ContainsKey(key))
        {
            return false;
        }

        try
        {
            result = JsonConvert.DeserializeObject<T>(dynamicParameters[key]);

            return true;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);

            return false;
        }
    }
    private void LoadAudioHold(string audioHoldStr)
    {
        // Example: "a;b;c" gives three keys and three commands. An empty segment, as in "a;;b",
        // still becomes an empty key.
        m_audioHoldKey = audioHoldStr.Split(';');
        foreach (string audioKey in m_audioHoldKey) {
            Transmitter.instance.Send<DynamicPageLoadSoundSC>(new DynamicPageLoadSoundSC(gameObject.name, audioKey));
        }
    }
    private void LoadAudioTap()
    {
        if (!string.IsNullOrEmpty(m_audioTapKey))
        {
            Transmitter.instance.Send<DynamicPageLoadSoundSC>(new DynamicPageLoadSoundSC(gameObject.name, m_audioTapKey));
        }
    }

    public override void OnHold(GameObject sender)
    {
        if (m_baseAudioHold != null)
        {
            // Only localized configs play. Any other config logs an error and plays nothing,
            // without falling back to the plain keys.
            if (m_baseAudioHold.m_isLocalized) PlayLocalizedAudio(m_baseAudioHold);
            else Debug.LogError("Non-localized audio configs are not currently supported.");
        }
        else if (m_audioHoldKey != null)
        {
            // Unity's integer Random.Range excludes the upper bound, so with three keys the index
            // is 0, 1 or 2, chosen afresh on each hold.
            PlayAudio(m_audioHoldKey[UnityEngine.Random.Range(0, m_audioHoldKey.Length)]);
        }
    }

    public override void OnStartDrag(GameObject sender)
    {
        // Hold analytics are sent when dragging starts, not from OnHold.
        SendHoldAnalytics();
    }

    public override void OnButtonClicked(GameObject sender)
    {
        // Analytics go out first, whichever of audio, popup and navigation are configured.
        SendClickAnalytics();
        if (m_baseAudioTap != null)
        {
            if (m_baseAudioTap.m_isLocalized) PlayLocalizedAudio(m_baseAudioTap);
            else Debug.LogError("Non-localized audio configs are not currently supported.");
        }
        else if (m_audioTapKey != string.Empty)
        {
            PlayAudio(m_audioTapKey);
        }

        // The popup is requested before the scene, and both run when both are set.
        ShowPopup();

        LoadScene();
    }
    protected void PlayLocalizedAudio(SoundConfigParamObject audio)
    {
        UnityAudioPlayerLocalized.instance.PlaySound(audio);
    }
    protected void PlayAudio(string key)
    {
        // Playback proceeds when waiting is off or the key is not already playing.
        // OnTappedSoundStarted is passed as the callback.
        if (!m_waitForAudio || !UnityAudioPlayerController.instance.IsPlaying(key))
        {
            UnityAudioPlayerController.instance.PlaySoundById(key, OnTappedSoundStarted);
        }
    }
    /// <summary>
    /// The popup type name is resolved by prefixing POPUP_TYPE_NAMESPACE, so settings give only the
    /// short class name. For example "Foo" resolves to CYDAVIK.DalneTia.Popups.Foo.
    /// </summary>
    private void ShowPopup()
    {
        // Skips only when both name and type are empty. A name with no type builds the bare
        // namespace prefix, finds no type and logs an error.
        if (string.IsNullOrEmpty(m_popupName) && string.IsNullOrEmpty(m_popupType))
        {
            return;
        }

        // Without an assembly name, Type.GetType searches only the calling assembly and the core
        // library.
        Type type = Type.GetType(POPUP_TYPE_NAMESPACE + m_popupType);
        if (type == null)
        {
            Debug.LogError("Could not find popup Type");
            return;
        }

        Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC(m_popupName, type, (Action<string>)null));
    }
    protected void LoadScene()
    {
        if (string.IsNullOrEmpty(m_sceneName))
        {
            return;
        }

        // A missing value or key only logs, and the request is still sent. Example: parameters_key
        // "id" and parameters_value "42" give {"id": "42"}; with neither set, the map holds one
        // entry whose key and value are both empty.
        if (string.IsNullOrEmpty(m_params))
        {
            Debug.Log("No scene parameter found");
        }

        if (string.IsNullOrEmpty(m_paramsKey))
        {
            Debug.Log("No scene param key found");
        }

        var sceneParams = new Dictionary<string, string> { { m_paramsKey, m_params } };
        Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(m_sceneName, sceneParams));
    }
    /// <summary>
    /// Passed to PlaySoundById as its callback with the sound id. It is empty here so subclasses
    /// can override it.
    /// </summary>
    protected virtual void OnTappedSoundStarted(string soundID)
    {
    }
}
