/*
 * Decides and applies the screen orientation for the app. A profile loaded from a Resources JSON
 * asset maps scene names to orientation types and supplies a default. Abstract types (DEFAULT,
 * DEVICE, LANDSCAPE_IF_SUBSCRIBED) are resolved to PORTRAIT or LANDSCAPE from the device type and
 * from the user's onboarding state, read from user data and the scene loader. Applying an
 * orientation restricts Unity's autorotation flags and forces one orientation for a frame. It then
 * returns to AutoRotation and waits until the screen matches, before telling the webview
 * controller whether the screen is in the device's natural orientation. The component stores
 * itself as a static instance in Awake and subscribes to three transmitter commands whose handlers
 * are empty virtual hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.Core.V1.Settings
{
    public class OrientationManager : MonoBehaviour
    {
        private static OrientationManager _instance;
        private OrientationProfile _orientationProfile;
        /// <summary>
        /// Resources path, without extension, of the JSON profile read by LoadOrientationProfile.
        /// </summary>
        private string ORIENTATION_PROFILE_PATH = "OrientationProfile";

        public static OrientationManager Instance => _instance;

        void Awake()
        {
            if (_instance != null)
            {
                Debug.LogWarning("More than one SceneLoader found. No good can come of this");
            }
            // A later instance replaces the stored one after the warning, so Instance points at
            // whichever Awake ran last.
            _instance = this;

            // Each listener added here has a matching RemoveListener in OnDestroy; keep the two
            // lists in step so the transmitter does not call into a destroyed component.
            Transmitter.instance.AddListener<LoginSuccessSC>(HandleSC);
            Transmitter.instance.AddListener<LogoutSC>(HandleSC);
            Transmitter.instance.AddListener<IAPPurchaseSucceedSC>(HandleSC);
            // The profile is loaded first because StartCoroutine runs InitializeOrientation up to
            // its first yield before Awake returns.
            LoadOrientationProfile();
            StartCoroutine(InitializeOrientation());
        }

        /// <summary>
        /// At startup the screen is oriented to the device type (portrait on phones, landscape
        /// otherwise), without the already-correct shortcut that SetOrientation takes.
        /// </summary>
        IEnumerator InitializeOrientation()
        {
            OrientationType target = GetTargetOrientation(OrientationType.DEVICE);
            OrientScreen(target);
            yield return null; // give the plugin a chance to act on the change.
            Screen.orientation = ScreenOrientation.AutoRotation; // Stops orientation in certain situations (like going to the background or an external display)
            // This is polled every frame until Screen.orientation reports the target; if it never
            // matches, the plugin is never notified.
            yield return new WaitUntil(() => HasFinishedOrienting(target));
            SendOrientationToPlugin();
        }

        void OnDestroy()
        {
            Transmitter.instance.RemoveListener<LoginSuccessSC>(HandleSC);
            Transmitter.instance.RemoveListener<LogoutSC>(HandleSC);
            Transmitter.instance.RemoveListener<IAPPurchaseSucceedSC>(HandleSC);
        }

        /// <summary>
        /// Empty hooks for subclasses; the base class does nothing on login, logout or purchase.
        /// </summary>
        protected virtual void HandleSC(LoginSuccessSC command) { }
        protected virtual void HandleSC(LogoutSC command) { }
        protected virtual void HandleSC(IAPPurchaseSucceedSC command) { }

        /// <summary>
        /// Limits autorotation to the target's orientations and forces a starting one. For
        /// landscape, a device reading LandscapeRight stays right and any other reading goes left.
        /// Only PORTRAIT and LANDSCAPE are handled, so callers pass values already resolved by
        /// GetTargetOrientation.
        /// </summary>
        private void OrientScreen(OrientationType target)
        {
            switch (target)
            {
                case OrientationType.LANDSCAPE:
                    Screen.autorotateToLandscapeLeft = true;
                    Screen.autorotateToLandscapeRight = true;
                    Screen.autorotateToPortrait = false;
                    Screen.autorotateToPortraitUpsideDown = false;
                    if (UnityEngine.Input.deviceOrientation == DeviceOrientation.LandscapeRight)
                    {
                        Screen.orientation = ScreenOrientation.LandscapeRight;
                    }
                    else
                    {
                        Screen.orientation = ScreenOrientation.LandscapeLeft;
                    }
                    break;
                case OrientationType.PORTRAIT:
                    Screen.autorotateToLandscapeLeft = false;
                    Screen.autorotateToLandscapeRight = false;
                    Screen.autorotateToPortrait = true;
                    Screen.autorotateToPortraitUpsideDown = false;
                    Screen.orientation = ScreenOrientation.Portrait;
                    break;
                default:
                    Debug.LogErrorFormat("failed to orient to {0}", target);
                    break;
            }
        }

        /// <summary>
        /// Phones go portrait, all other devices go landscape.
        /// </summary>
        /// <returns></returns>
        private OrientationType GetDeviceOrientation()
        {
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                return OrientationType.PORTRAIT;
            }

            return OrientationType.LANDSCAPE;
        }

        private OrientationType GetDefaultOrientation()
        {
            return _orientationProfile.Default;
        }

        /// <summary>
        /// The three checks run in order and the first match returns false; a user counts as
        /// onboarded only when none of them applies.
        /// </summary>
        private bool HasUserFinishedOnboarding()
        {
            if (UserDataManager.instance.GetUserGoToLocation().Contains("NonMemberHomePage"))
            {
                Debug.Log("OrientationManager: SubscriptionCheck: No - user-data found.");
                return false;
            }

            if (SceneLoader.instance.isNonMember)
            {
                Debug.Log("OrientationManager: SubscriptionCheck: No - isNMHP.");
                return false;
            }

            if (UserDataManager.instance.GetUserGoToLocation() == MWSDataCache.m_locationMap["LOCATION_PARENT_REGPATH"] ||
                UserDataManager.instance.GetUserGoToLocation() == MWSDataCache.m_locationMap["LOCATION_RENEW_SUBSCRIPTION"])
            {
                Debug.Log("OrientationManager: SubscriptionCheck: No - Is still in subscription.");
                return false;
            }

            return true;
        }

        private bool IsSubscriptionPage(string sceneName)
        {
            // This is a substring match, so any name containing /subscribe anywhere, such as
            // a/subscribed/x, counts as a subscription page.
            return sceneName.Contains("/subscribe") || sceneName.Contains("/subscription");
        }

        public IEnumerator SetOrientationForScene(string scene)
        {
            // When the scene is already correct, only the plugin is notified and no autorotation
            // flags change.
            if (IsSceneInCorrectOrientation(scene))
            {
                Debug.LogFormat("{0} is already in the correct orientation", scene);
                SendOrientationToPlugin();
                yield break;
            }

            OrientationType target = GetOrientationForScene(scene);
            yield return SetOrientation(target);
        }

        public OrientationType GetOrientationForScene(string scene)
        {
            // Profile entries win. An unlisted subscription page, or any unlisted scene while
            // onboarding is unfinished, follows the device. Everything else gets DEFAULT. For
            // example, an unlisted "/subscribe/plans" returns DEVICE without checking onboarding,
            // because the || stops at the first true.
            OrientationType target = OrientationType.DEFAULT;
            if (_orientationProfile.Scenes.ContainsKey(scene))
            {
                target = _orientationProfile.Scenes[scene];
            }
            else if (IsSubscriptionPage(scene) || !HasUserFinishedOnboarding())
            {
                target = OrientationType.DEVICE;
            }
            return target;
        }

        public void LoadOrientationProfile()
        {
            TextAsset json = Resources.Load(ORIENTATION_PROFILE_PATH) as TextAsset;
            // If the asset is missing or is not a TextAsset, the cast gives null and any earlier
            // profile is left as it was.
            if (json == null)
            {
                Debug.LogWarning("OrientationManager: No json file for OrientationManager scenesProfile was found.");
                return;
            }

            // Scene keys are matched exactly and case-sensitively by the default string comparer
            // of the deserialized Dictionary.
            _orientationProfile = JsonConvert.DeserializeObject<OrientationProfile>(json.text);
        }

        public void OrientTo(OrientationType orientation)
        {
            // The coroutine runs on this component, so it stops if the GameObject is deactivated
            // or destroyed before orienting finishes.
            StartCoroutine(SetOrientation(orientation));
        }

        public IEnumerator SetOrientation(OrientationType orientation)
        {
            OrientationType target = GetTargetOrientation(orientation);
            // The check uses the resolved target, so a request like DEVICE on a phone that is
            // already in portrait skips reorienting.
            if (HasFinishedOrienting(target))
            {
                Debug.Log("The app is already in the correct orientation");
                SendOrientationToPlugin();
                yield break;
            }

            OrientScreen(target);
            yield return null; // give the plugin a chance to act on the change.
            Screen.orientation = ScreenOrientation.AutoRotation; // Stops orientation in certain situations (like going to the background or an external display)
            yield return new WaitUntil(() => HasFinishedOrienting(target));
            SendOrientationToPlugin();
        }

        /// <summary>
        /// DEFAULT returns the profile's stored default, and any value not listed here, such as
        /// PORTRAIT or LANDSCAPE, is returned unchanged.
        /// </summary>
        public OrientationType GetTargetOrientation(OrientationType orientation)
        {
            switch (orientation)
            {
                case OrientationType.DEFAULT:
                    return GetDefaultOrientation();
                case OrientationType.LANDSCAPE_IF_SUBSCRIBED:
                    // For example, a user whose go-to location is the renew-subscription page gets
                    // PORTRAIT, while an onboarded user gets LANDSCAPE.
                    return HasUserFinishedOnboarding() ? OrientationType.LANDSCAPE : OrientationType.PORTRAIT;
                case OrientationType.DEVICE:
                    return GetDeviceOrientation();
                default:
                    return orientation;
            }
        }

        /// <summary>
        /// Upside-down portrait counts as portrait, and either landscape side counts as landscape;
        /// abstract targets never match. Any other screen orientation logs an error and returns
        /// false, which keeps a WaitUntil polling and logging every frame.
        /// </summary>
        public bool HasFinishedOrienting(OrientationType target)
        {
            switch (Screen.orientation)
            {
                case ScreenOrientation.Portrait:
                case ScreenOrientation.PortraitUpsideDown:
                    return target == OrientationType.PORTRAIT;
                case ScreenOrientation.LandscapeLeft:
                case ScreenOrientation.LandscapeRight:
                    return target == OrientationType.LANDSCAPE;
            }
            Debug.LogErrorFormat("Can't orient to {0}", target);
            return false;
        }

        /// <summary>
        /// Resolution takes two steps. For example, for an unlisted scene and an onboarded user,
        /// DEFAULT becomes the profile default, such as LANDSCAPE, which is then compared with the
        /// current screen.
        /// </summary>
        public bool IsSceneInCorrectOrientation(string scene)
        {
            OrientationType target;
            OrientationType targetActual;

            target = GetOrientationForScene(scene);
            targetActual = GetTargetOrientation(target);

            return HasFinishedOrienting(targetActual);
        }

        public void SendOrientationToPlugin()
        {
            try
            {
                // The flag says whether the screen matches the device type's natural orientation,
                // not the scene's target; for example, a tablet showing portrait sends false.
                OrientationType deviceOrientation = GetDeviceOrientation();
                bool hasFinishedOrienting = HasFinishedOrienting(deviceOrientation);
                UnityWebviewController.instance.SetNaturalOrientation(hasFinishedOrienting);
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to send orientation to webview");
                Debug.LogException(ex);
            }
        }

        [Obsolete("No longer in use. Please use OrientTo(OrientationType.DEVICE).")]
        public void SetInitialOrientation() => OrientTo(OrientationType.DEVICE);

        [Obsolete("No longer in use. Please use OrientTo(OrientationType.LANDSCAPE_IF_SUBSCRIBED).")]
        public void SetLandscapeIfSubscriptionComplete() => OrientTo(OrientationType.LANDSCAPE_IF_SUBSCRIBED);

        [Obsolete("No longer in use. Please use OrientTo(OrientationType.LANDSCAPE).")]
        public void SetOrientationToLandscapeOnly() => OrientTo(OrientationType.LANDSCAPE);

        [Obsolete("No longer in use. Please use OrientTo(OrientationType.LANDSCAPE).")]
        public void SetOrientationToPortraitOnly() => OrientTo(OrientationType.PORTRAIT);

        [Obsolete("No longer in use. Please use SendOrientationToPlugin().")]
        public void SetNaturalOrientationPluginBool() => SendOrientationToPlugin();

        [Obsolete("No longer in use. Please use IsSubscribed().")]
        public virtual bool WebviewOrientationSubscriptionCheck() => HasUserFinishedOnboarding();

        [Obsolete("No longer in use. Orientation is now handled as part of the SceneLoader process")]
        protected virtual void RegisterSceneCheckers() { }
    }

    /// <summary>
    /// The JSON holds a default orientation and a scenes object keyed by scene name; a missing key
    /// keeps the field initializer, LANDSCAPE or an empty map.
    /// </summary>
    public class OrientationProfile
    {
        [JsonProperty("default")]
        public OrientationType Default = OrientationType.LANDSCAPE;

        [JsonProperty("scenes")]
        public Dictionary<string, OrientationType> Scenes = new Dictionary<string, OrientationType>();
    }
}
