/*
 * Runs in the InitAfterLogin scene. On waking it logs the loading-screen analytics events. When
 * UpdateAfterLoginWasFinishedSC arrives, it clears the scene loader's action stack and navigates
 * to the location stored in the user data.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;

namespace CYDAVIK.DalneTia.AppInit
{
    /// <summary>
    /// Last scene in the pre-loading process
    /// Shows loading screen while IUpdateAfterLogin and update process each update
    /// and then navigates to the scene saved in the userData 
    /// </summary>
    [UnityEngine.RequireComponent(typeof(BundleStorageUpdater))]
    public class InitAfterLoginController : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Both events are logged once per instance, in Awake.
        /// </summary>
        ViewAnalyticsEvent viewAnalyticsEvent = new ViewAnalyticsEvent("native member::native loading::native loading::native loading screen", "native member::native loading", "native member::native loading::native loading::native loading screen", true);
        CustomAnalyticsEvent customAnalyticsEvent = new CustomAnalyticsEvent("@mobileLoading:loadingScreen");

        public static InitAfterLoginController instance { get; private set; }

        void Awake()
        {
            instance = this;
            AnalyticsReceiver.instance.LogEvent(viewAnalyticsEvent);
            AnalyticsReceiver.instance.LogEvent(customAnalyticsEvent);

            // ComponentUpdater sends this command at the end of the post-login pass, so this
            // controller must be awake before that pass ends.
            Transmitter.instance.AddListener<UpdateAfterLoginWasFinishedSC>(HandleSC);
        }

        void OnDestroy()
        {
            Transmitter.instance.RemoveListener<UpdateAfterLoginWasFinishedSC>(HandleSC);
        }

        public void HandleSC(UpdateAfterLoginWasFinishedSC command)
        {
            string location = UserDataManager.instance.GetUserGoToLocation();
            // Cleared before navigating, so the destination starts with an empty action stack.
            SceneLoader.instance.ClearActionStack();
            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(location, null, false));
        }
    }
}
