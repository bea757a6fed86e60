/*
 * Coordinates the two bulk refresh passes of app start-up. A ResourceEnumerateSC starts, once per
 * instance, a coroutine that walks every active MonoBehaviour implementing IUpdateAfterServerInit,
 * then announces UpdateAfterServerInitSC. A validated webview login carrying user data navigates
 * to the InitAfterLogin scene. When that navigation completes, the matching IUpdateAfterLogin pass
 * runs, completes the progress bar and sends UpdateAfterLoginWasFinishedSC. Logout clears the
 * login flag so a later login can run the second pass again.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.ResourceEnumerate;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.AppSession.V1;

namespace CYDAVIK.DalneTia.AppInit
{
	/// <summary>
	/// Update all value from server ( include Animation, MarketInformation ... )
	/// Only used once.
	/// </summary>
	public class ComponentUpdater : MonoBehaviour
	{
		/// <summary>
		/// Set by the first ResourceEnumerateSC and never cleared, so the server-init pass runs at
		/// most once per instance.
		/// </summary>
		private bool m_serverInitRevived = false;
        /// <summary>
        /// Guards the post-login pass; set only when a login carries user data, cleared by logout.
        /// </summary>
        private bool m_serverLoginRevived = false;
        private const string INIT_AFTER_LOGIN = "InitAfterLogin";
        private const string LOGIN_PAGE = "LoginPage";

		/// <summary>
		/// Holds whichever instance woke most recently.
		/// </summary>
		public static ComponentUpdater instance { get; private set; }
		
		void Awake ()
		{
			instance = this;
			// Listeners are added in Awake and removed in OnDestroy, so commands are handled only
			// while this component exists.
			Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
            Transmitter.instance.AddListener<UnityWebviewValidatedSC>(HandleSC);
            Transmitter.instance.AddListener<LogoutSC>(HandleSC);
        }

		void OnDestroy ()
		{
			Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.RemoveListener<UnityWebviewValidatedSC>(HandleSC);
            Transmitter.instance.RemoveListener<LogoutSC>(HandleSC);
        }

		public void HandleSC (ResourceEnumerateSC commandUpdateAfterServerInit)
		{
			if (m_serverInitRevived)
			{
				return;
			}
			m_serverInitRevived = true;
			StartCoroutine(UpdateAllAfterServerInit());			
		}

        public void HandleSC(UnityWebviewValidatedSC command)
        {
            if (m_serverLoginRevived)
            {
                return;
            }
            // Without user data the user goes back to the login page and the flag stays false, so
            // the next validation can still start the post-login flow.
            if(command.userDataPayloadAfterWebview != null)
            {
                //this keeps scene transition from messing with intermediary scene transition happiness
                Transmitter.instance.Send<IntermediaryRotationSceneFinishedSC>(new IntermediaryRotationSceneFinishedSC());

                m_serverLoginRevived = true;
                // The post-login pass starts from OnComplete, only after navigation to
                // InitAfterLogin reports completion.
                Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(INIT_AFTER_LOGIN, null, false) { OnComplete = StartUpdateAllAfterLogin });

                //this makes sure that the rotation controller is ready to rotate
                Transmitter.instance.Send<InitializeRotationHandlerSC>(new InitializeRotationHandlerSC());
            }
            else
            {
                Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(LOGIN_PAGE, null, false));
            }
        }

        private void StartUpdateAllAfterLogin()
        {
            StartCoroutine(UpdateAllAfterLogin());
        }

        public void HandleSC(LogoutSC command)
        {
            m_serverLoginRevived = false;
        }

        /// <summary>
        /// Resets the login flag exactly as LogoutSC does.
        /// </summary>
        public void HandleSC(EndSessionSC command)
        {
            m_serverLoginRevived = false;
        }

        private void OnUpdateAllComponentAfterServerInitWasFinished()
		{
            Transmitter.instance.Send(new UpdateAfterServerInitSC(true));
        }

        private void OnUpdateAllComponentAfterLoginWasFinished()
        {
            // The progress bar is optional; without one, only the finished command is sent.
            if (UpdaterProgressBar.instance != null)
            {
                //auto fills the bar, locks it at 100% and disables it
                UpdaterProgressBar.instance.FinishAndDisable();
            }
            Transmitter.instance.Send(new UpdateAfterLoginWasFinishedSC(true));
        }

		/// <summary>
		/// Traverse all MonoBehavior of the scene, find all components which implement IUpdateAfterServerInit.
		/// If found, do update.
		/// </summary>
		private IEnumerator UpdateAllAfterServerInit()
		{
			// FindObjectsOfType returns only active objects, in no guaranteed order, so inactive
			// components are skipped and the update order is arbitrary.
			MonoBehaviour[] allMonoBehavoir = FindObjectsOfType<MonoBehaviour> ();
			
			foreach (MonoBehaviour mono in allMonoBehavoir)
			{
				IUpdateAfterServerInit updatable = mono as IUpdateAfterServerInit;
				if( updatable != null )
				{
					// Components are handled strictly one at a time: prepare, then each element
					// index from 0 to count-1, then one extra frame before the next component. A
					// count of 0 skips the inner waits.
					yield return updatable.PrepareUpdateAfterServerInit();
					
					int updatedCount = updatable.GetUpdatedElementAfterServerInitCount();
					for(int i = 0; i < updatedCount; i++)
					{
						yield return updatable.WaitForResourcesUpdateAfterServerInit(i);
					}

					yield return null;
				}
			}
			
			// Reached only after every matching component's waits have finished.
			OnUpdateAllComponentAfterServerInitWasFinished();
		}

        /// <summary>
        /// Public; mirrors UpdateAllAfterServerInit step for step, for IUpdateAfterLogin
        /// components.
        /// </summary>
        public IEnumerator UpdateAllAfterLogin()
        {
            MonoBehaviour[] allMonoBehavoir = FindObjectsOfType<MonoBehaviour>();

            foreach (MonoBehaviour mono in allMonoBehavoir)
            {
                IUpdateAfterLogin updatable = mono as IUpdateAfterLogin;
                if (updatable != null)
                {
                    yield return updatable.PrepareUpdateAfterLogin();

                    int updatedCount = updatable.GetUpdatedElementAfterLoginCount();
                    for (int i = 0; i < updatedCount; i++)
                    {
                        yield return updatable.WaitForResourcesUpdateAfterLogin(i);
                    }

                    yield return null;
                }
            }

            OnUpdateAllComponentAfterLoginWasFinished();
        }

    }
}
