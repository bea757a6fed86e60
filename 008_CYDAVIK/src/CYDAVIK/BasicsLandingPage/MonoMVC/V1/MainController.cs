namespace CYDAVIK.BasicsLandingPage.MonoMVC.V1
{
    using Core.V1.Frameworks.MonoMVC;
    using Core.V1.Utils;
    using UI.V1;
    using DalneTia.Webview;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// MonoBehaviour controller for the Basics landing page
    /// </summary>
    public class MainController : SceneController
    {
        public static MainController instance { get; private set; }

        private LandingPageModel m_model;
        
        /*===================================================
         *          SceneController Methods
         *===================================================
         */

        // Awake is called when the script instance is being loaded (before Start())
        void Awake()
        {
            // The indicator shown here is hidden by BasicLandingPageManagerMVC about one second
            // after its buttons are filled.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            Init();

            instance = this;
            
            // Removes the "lastactivityarea" cookie from the webview whenever the landing scene
            // loads.
            if( UnityWebviewController.instance.m_Webview )
            {
                UnityWebviewController.instance.m_Webview.CleanCookie("lastactivityarea");
            }
            
            ClientLoggedIn(true);
        }

        private void ClientLoggedIn(bool obj)
        {
            m_model = new LandingPageModel();
            m_model.GetStartModelCommands();
            
            // 2D text which is using TextMeshPro requires the CanvasRenderer.SetMAterial works correctly
            // which reqires that it be called in a coroutine
            StartCoroutine(StartLoadUI());
        }

        /// <summary>
        /// Waits one frame before building the UI, so that the TextMeshPro material setup works as
        /// the comment above describes.
        /// </summary>
        private IEnumerator StartLoadUI()
        {
            yield return null;
            LoadUI();
        }

        public void LoadUI()
        {
            Facade.instance.SetNewModel(m_model);
            Facade.instance.SetNewView(GetComponent<View>());

            // Create must run after the model and view are registered with the Facade.
            BasicLandingPageManagerMVC.Create(MarketAndLanguage.GetMarketLocation());
        }
    }
}
