/*
 * Shows the feature-unavailable window by loading one of two content prefabs from Resources under
 * itself: the webview variant when the active scene is the empty webview scene, and the regular
 * variant otherwise. A message stored earlier through HandleArguments replaces the message passed
 * to InitAndShowWidow, so arguments only take effect if they arrive before the show call. The
 * listener added in Awake is removed in OnDestroy. While it is registered, any navigation request
 * makes the window broadcast that all popups are gone and close at once.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYDAVIK.DalneTia.Popups
{
    public class FeatureUnavailablePopup : Window
    {
        // Constants
        //----------------------
        private const string PREFAB_PATH_UNITY    = "Popup_FeatureUnavailable_Unity";
        private const string PREFAB_PATH_WEBVIEW  = "!PrefabsForBuildOnly/Popups/Popup_FeatureUnavailable_Webview";
		private const string WEBVIEW_SCENE_NAME   = "GenericEmptyWebview";
        public  const string ADDITIONAL_CONTENT_NAME = "Popups/FeatureUnavailablePopUpAdditionalContent";

        // Members
        //----------------------
        private string m_message;

        // Properties
        //----------------------
        private bool IsWebViewScene
        {
            get
            {
                // Only the scene name is compared, so any other scene, including a renamed webview
                // scene, gets the regular prefab.
                return SceneManager.GetActiveScene().name == WEBVIEW_SCENE_NAME;
            }
        }

        // Callbacks
        //----------------------
        protected override void Awake()
        {
            base.Awake();

            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
        }

        // Public Methods
        //----------------------
        public override void InitAndShowWidow(string title,
                                               string message,
                                               string windowsStyle,
                                               System.Action<string> externalCallBack,
                                               List<string> lables,
                                               List<Texture2D> images,
                                               bool blockClose = true)
        {            
            if (IsWebViewScene)
            {
                InitPrefabBySceneType();
            }
            else
            {
                InitPrefabByDeviceType();
            }
            
            // A null or empty stored message means no argument was handled, so the caller's
            // message stands.
            if (!string.IsNullOrEmpty(m_message))
            {
                message = m_message;
            }

            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

		// Private Methods
        //----------------------
        private void InitPrefabBySceneType()
        {
            InstantiatePrefab(PREFAB_PATH_WEBVIEW);
        }

        private void InitPrefabByDeviceType()
        {
            InstantiatePrefab(PREFAB_PATH_UNITY);
        }

        private void InstantiatePrefab(string prefabName)
        {
            Debug.Log("FeatureUnavaliablePopup.InstantiatePrefab - prefabName: " + prefabName);
            Transform originalPrefab = Resources.Load<Transform>(prefabName);
            // SetParent is called without a worldPositionStays argument, so the instance keeps its
            // world position. The fixed name gives both variants the same child name.
            Transform prefabTransform = Instantiate(originalPrefab);
            prefabTransform.SetParent(transform);
            prefabTransform.name = "Popup_FeatureUnavailable";
        }

		// Public Methods
        //----------------------
        public override void HandleArguments(List<object> arguments)
        {
            Debug.Log("FeatureUnavailablePopup.HandleArguments()");
            // Only the first argument is used, and it is converted with ToString, so a non-string
            // argument still becomes text.
            ChangeMessage(arguments[0].ToString());
        }

        private void ChangeMessage(string message)
        {
            m_message = message;
        }

        // Callbacks
        //----------------------
        public void HandleSC(NavigationEventRequestedSC command)
        {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            CloseWindowImediately();
        }
    }
}
