/*
 * Sets up a popup that loads extra content from a fixed resource path, sends one named button to
 * the parent dashboard and passes every other button to the base window. While the object exists
 * it listens for navigation requests. Any such request announces that all popups are destroyed and
 * closes this one, so the popup does not stay open across a navigation.
 */
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    public class LanguageTogglePopup : ELAWindow
    {
        public const string ADDITIONAL_CONTENT_NAME = "Popups/LanguageTogglePopUpAdditionalContent";

        protected override void Awake()
        {
            base.Awake();
            // Added in Awake and removed in OnDestroy, so the handler stays registered for the
            // object's whole lifetime, whether the window is shown or not.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
        }

        protected override void OnDestroy()
        {
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
            base.OnDestroy();
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
        {
            // Assigned before the base call, so the field already holds this path when the base
            // method runs.
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
        }

        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case ("ParentSettingsButton"):
                    OpenParentSettings();
                    break;
                default:
                    base.OnWindowButtonPressed(buttonName);
                    break;
            }
        }

        private void OpenParentSettings()
        {
            Shell.ShellOptionPanel.instance.OnOptionParentDashboard();
        }

        #region MessageHandling

        public void HandleSC(NavigationEventRequestedSC command)
        {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            CloseWindow();
        }

        #endregion
    }
}
