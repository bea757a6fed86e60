/*
 * Shows an announcement or prize window driven by five positional arguments: type, target url,
 * audio group, audio key, and a key played while the go-to button is held. It requests the group's
 * asset paths from the web service and, when they arrive, plays the first sound. Pressing go-to
 * sends a navigation request. The popup listens for such requests, broadcasts AllPopupsDestroyedSC
 * and closes. Every button press and blocker tap also sends a ValidateSC.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Popups
{
    public class AnnouncementPopup : ELAWindow
    {
        public const String ADDITIONAL_CONTENT_NAME = "Popups/AnnouncementPopUpAdditionalContent";
        private const string CONTENT_TRANSFORM = "Content";

        private AnnouncementContentBuilder contentBuilder;

        /// <summary>
        /// The navigation target sent when the go-to button is pressed.
        /// </summary>
        private string url = string.Empty;
        
        private string audioGroup = string.Empty;
        private string audioKey = string.Empty;
        private string gotoAudioKey = string.Empty;

        /// <summary>
        /// Maps group name to key to relative path, filled from a successful asset response. It
        /// stays null until then, and PlaySoundForId does nothing while it is null.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> audioPayloadInfo;

        protected override void Awake()
        {
            base.Awake();
            // Listening starts in Awake, so a navigation request sent from anywhere, not only from
            // this popup's button, closes it.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, System.Action<string> externalCallBack, List<string> labels, List<Texture2D> images, bool blockCollect = true)
        {
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, labels, images, blockCollect);
            // SetupButtonHoldEvents uses contentBuilder, which only HandleArguments assigns.
            SetupButtonHoldEvents();
        }

        public override void HandleArguments(List<object> arguments)
        {
            // Arguments are read by fixed index and cast directly, so the list must hold at least
            // five values of these types in this order, or this throws.
            contentBuilder = transform.Find(CONTENT_TRANSFORM).GetComponent<AnnouncementContentBuilder>();
            
            AnnouncementType type = (AnnouncementType)arguments[0];
            url = (string)arguments[1];

            audioGroup = (string)arguments[2];
            audioKey = (string)arguments[3];
            gotoAudioKey = (string)arguments[4];

            // The fetch is started here. Its completion callback plays audioKey whenever the
            // response arrives.
            GetAudioAssets(audioGroup);

            // Only STANDARD gets the plain announcement layout. Every other type gets the prize
            // layout.
            if (type.Equals(AnnouncementType.STANDARD))
            {
                contentBuilder.SetUpAnnouncement();
            }
            else
            {
                contentBuilder.SetUpPrize();
            }
            base.HandleArguments(arguments);
        }

        public override void StartAnalyticsView()
        {
            AnalyticsReportView();
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case "GotoButton":
                    {
                        // The navigation request is sent before the base handling, and this
                        // popup's own HandleSC reacts to it.
                        OnGotoPressed();
                        break;
                    }
                case "CloseButton":
                    {
                        break;
                    }
            }
            base.OnWindowButtonPressed(buttonName);
            // Sent after the base handling for every button name, including names the switch does
            // not list.
            Transmitter.instance.Send<ValidateSC>(new ValidateSC());
        }

        public override void OnBlockerPressed()
        {
            Transmitter.instance.Send<ValidateSC>(new ValidateSC());
            base.OnBlockerPressed();
        }

        protected override void OnDestroy()
        {
            // Removes the hold callback added in SetupButtonHoldEvents before the base teardown
            // runs.
            contentBuilder.ConfigureRightButtonHoldHandler(OnGotoHold, false);
            base.OnDestroy();
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
        }

        private void SetupButtonHoldEvents()
        {
            contentBuilder.ConfigureRightButtonHoldHandler(OnGotoHold, true);
        }

        private void OnGotoPressed()
        {
            Transmitter.instance.Send<NavigationEventRequestedSC> (new NavigationEventRequestedSC(url, null, false));
        }

        private void GetAudioAssets(string groupName)
        {
            WebservicesAssets.Get<CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.AssetPathPayload>>(groupName, OnRequestCompleteAudioAssetInfo, OnGetAssetsFailed, null);
        }
        
        private void OnGetAssetsFailed()
        {
            Debug.LogError("Failed to get assets for AnnouncementPopup");
        }

        private void OnRequestCompleteAudioAssetInfo(CYDAVIKWebServicesResponse<CYDAVIK.WebServices.V1.AssetPathPayload> response)
        {
            if (response.m_success)
            {
                // Only a successful response replaces the dictionary. A failed one leaves it as it
                // was.
                audioPayloadInfo = response.m_payload.assetInfo;
            }
            // Runs even when the request fails; with the dictionary unset, nothing is played.
            PlaySoundForId(audioKey);
        }
        
        void PlaySoundForId(string audioId)
        {
            if (audioPayloadInfo == null)
            {
                return;
            }
            // The URL is the content root domain followed directly by the stored path, with no
            // separator added. For example, a root ending in "/" and the path "audio/x.mp3" join
            // cleanly. A group or key missing from the dictionary throws KeyNotFoundException.
            string soundUrl = string.Format("{0}{1}", WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl), audioPayloadInfo[audioGroup][audioId]);
            SoundConfigParamObject soundParam = new SoundConfigParamObject(soundUrl);
            UnityAudioPlayerController.instance.PlaySound(soundParam);
        }

        private void OnGotoHold()
        {
            // Plays the go-to sound only after the asset info has arrived; holds before that do
            // nothing.
            PlaySoundForId(gotoAudioKey);
        }
        
        //Listeners
        public void HandleSC(NavigationEventRequestedSC command)
        {
            // Broadcasts AllPopupsDestroyedSC first, then closes this window.
            Transmitter.instance.Send<AllPopupsDestroyedSC>(new AllPopupsDestroyedSC());
            CloseWindow();
        }
    }
}
