/*
 * Shows a cross-link button only for US-market users, outside one excluded store, whose path level
 * is 6 or below. A tap opens a deep link: directly when its URL scheme is handled on the device,
 * otherwise after a parent age gate. Before opening, a coroutine logs an immediate analytics event
 * and waits until the reporter stops sending, so the event can go out before the app hands off to
 * the link.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Deeplink.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using System.Collections;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.Classroom.V1
{
    public class MasteryCrossLinkClassroomItem : MonoBehaviour
    {
        private const string _biButtonClick = "classroom:math mastery button click";
        private const string _biMasteryOpen = "classroom:math mastery open";
        private const string _biParentGateOpen = "classroom:math mastery parent gate";
        private const string _biStoreOpen = "classroom:math mastery store open";

        private Button _button = null;
        private string _appString = null;
        private bool _isVisible = false;

        private void Awake()
        {
            // GetComponentInChildren also finds a Button on this object itself. The button is
            // hidden at once and shown only if UpdateVisibility allows it.
            _button = transform.GetComponentInChildren<Button>();
            _button.onClick.AddListener(OnClickHandler);
            _appString = "mathapp.example";
            _isVisible = false;
            SetVisible(_isVisible);
        }

        private void Start()
        {
            UpdateVisibility();
        }

        private void OnClickHandler()
        {
            AnalyticsReceiver.instance.LogClickEvent(_biButtonClick);

            if (string.IsNullOrEmpty(_appString))
            {
                return;
            }

            // Both paths end in the same deep link. Only the analytics event name differs: open
            // when the scheme is handled, store open after the age gate.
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

        private void SetVisible(bool isVisible)
        {
            if (_button != null)
            {
                _button.gameObject.SetActive(isVisible);
            }
        }

        private void AgeGateCallback()
        {
            StartCoroutine(FlushBiEventsAndOpenDeepLink(_biStoreOpen));
        }

        /// <summary>
        /// Yields a frame, shows the loading indicator and logs linkName as an immediate click
        /// event. It then yields frame by frame while the reporter says it is sending. Only after
        /// one more frame does it hide the indicator and send the deep link.
        /// </summary>
        private IEnumerator FlushBiEventsAndOpenDeepLink(string linkName)
        {
            yield return null;
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            AnalyticsReceiver.instance.LogClickEvent(linkName, null, null, true /* isImmediate */);

            yield return null;

            while (AnalyticsReporter.instance.IsSendingEvents)
            {
                yield return null;
            }

            yield return null;
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            DeepLinkMessenger.SendDeepLinkMessage(_appString);
        }

        /// <summary>
        /// Each failed check returns early with the button still hidden from Awake, so only the
        /// final check can show it.
        /// </summary>
        private void UpdateVisibility()
        {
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

            UserDataManager userDataManager = UserDataManager.instance;
            if (userDataManager == null)
            {
                Debug.LogWarning("No instance of UserDataManager");
                _isVisible = false;
                return;
            }

            AccountData accountData = userDataManager.GetCurrentUser();
            if (accountData == null)
            {
                Debug.LogWarning("AccountData has not been set");
                _isVisible = false;
                return;
            }

            if (accountData.m_pathInfo == null)
            {
                Debug.LogWarning("Account has no path info");
                _isVisible = false;
                return;
            }

            // The button is shown for any path level up to and including 6 and hidden above it.
            _isVisible = accountData.m_pathInfo.m_level <= 6;
            SetVisible(_isVisible);
        }
    }
}
