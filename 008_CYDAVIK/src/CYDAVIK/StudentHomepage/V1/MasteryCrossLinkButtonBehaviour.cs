/*
 * A cross-link button that opens another app through a deep link string chosen by the serialized
 * _appToLaunch. Init shows it only in the US, outside one store, for users at path level 6 or
 * below, and puts the serialized label in the view. A click logs an analytics event. If the deep
 * link scheme is handled, it waits for pending analytics to send and then sends the deep link;
 * otherwise it opens the age gate and does the same from the gate's callback.
 */
using System.Collections;

using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Deeplink.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    using UserDataManager = CYDAVIK.DalneTia.UserData.UserDataManager;

    public class MasteryCrossLinkButtonBehaviour : StudentHomepageButtonBehaviour
    {
        private enum CrossLinkTarget
        {
            MASTERING_MATH,
            MUSIC_VIDEOS,
            ZOO,
            LANGUAGE_ARTS
        }

        private const string _biButtonClicked = "student home:math mastery button click";
        private const string _biMasteryOpen = "student home:math mastery open";
        private const string _biParentGateOpen = "student home:math mastery parent gate";
        private const string _biStoreOpen = "student home:math mastery store open";

        [SerializeField] private string _buttonLabel = "Math Mastery";
        [SerializeField] private CrossLinkTarget _appToLaunch;

        private string _appString;
        private bool _isVisible;

        public override string buttonLabel
        {
            get { return _buttonLabel; }
        }

        public override void Init(MarketLocation location)
        {
            // Visibility is decided before base.Init, so a hidden button gets no base
            // initialization and no _appString, and its clicks return right after logging.
            UpdateVisibility();

            if (!_isVisible)
            {
                return;
            }

            base.Init(location);

            if (!view.GetButtonViewText().Equals(_buttonLabel))
            {
                view.SetButtonViewText(_buttonLabel);
            }

            _appString = GetEnumAppString();
        }

        public override void OnClickHandler()
        {
            AnalyticsReceiver.instance.LogClickEvent(_biButtonClicked);

            // The click event is logged before this check, so it is recorded even when
            // _appToLaunch maps to no string.
            if (string.IsNullOrEmpty(_appString))
            {
                return;
            }
            if (DeepLinkMessenger.IsUrlSchemeHandled(_appString))
            {
                StartCoroutine(FlushBiEventsAndOpenDeepLink(_biMasteryOpen));
            }
            else
            {
                AnalyticsReceiver.instance.LogClickEvent(_biParentGateOpen);
                WindowsManager.instance.OpenAgeGate(AgeGateCallback);
            }
        }

        private IEnumerator FlushBiEventsAndOpenDeepLink(string linkName)
        {
            // Shows the progress indicator, logs the named event, then polls each frame until
            // AnalyticsReporter stops sending. Only then is the indicator hidden and the deep link
            // sent.
            yield return null;
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            AnalyticsReceiver.instance.LogClickEvent(linkName, null, null, true);
            yield return null;
            while (AnalyticsReporter.instance.IsSendingEvents)
            {
                yield return null;
            }
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            DeepLinkMessenger.SendDeepLinkMessage(_appString);
        }

        private string GetEnumAppString()
        {
            switch (_appToLaunch)
            {
                case CrossLinkTarget.MASTERING_MATH:
                    return "cydavik.masteringmath.com";
                case CrossLinkTarget.LANGUAGE_ARTS:
                    return "cydavik.lala.com";
                case CrossLinkTarget.MUSIC_VIDEOS:
                    return "cydavik.musicvideos.com";
                case CrossLinkTarget.ZOO:
                    return "cydavik.zoo.com";
            }
            // Every enum value has a case; this empty result would make OnClickHandler return
            // early.
            return string.Empty;
        }

        private void AgeGateCallback()
        {
            StartCoroutine(FlushBiEventsAndOpenDeepLink(_biStoreOpen));
        }

        private void UpdateVisibility()
        {
            // Only the final level check calls SetActiveSelf; the early exits just clear
            // _isVisible. In the US and outside that store, the cut of level 6 or below is the
            // opposite of FeaturedActivitiesButtonBehaviour.ShouldShow, so level 6 shows this
            // button and level 7 shows the featured one.
            if (MarketAndLanguage.GetMarketLocation() != MarketLocation.US)
            {
                _isVisible = false;
                return;
            }

            if (AppData.Store == StoreInfo.AMAZON)
            {
                _isVisible = false;
                return;
            }

            var iUserDataManager = UserDataManager.instance;
            if (iUserDataManager == null)
            {
                Debug.LogWarning("No instance of UserDataManager");
                _isVisible = false;
                return;
            }
            var studentAccount = iUserDataManager.GetCurrentUser();
            if (studentAccount == null)
            {
                Debug.LogWarning("AccountData has not been set");
                _isVisible = false;
                return;
            }
            if (studentAccount.m_pathInfo == null)
            {
                Debug.LogWarning("Account has no path info");
                _isVisible = false;
                return;
            }
            _isVisible = studentAccount.m_pathInfo.m_level <= 6;
            SetActiveSelf(_isVisible);
        }
    }
}
