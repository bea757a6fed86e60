/*
 * A prefab-bound button that shows an app's icon and label and reacts to a tap. A URL whose scheme
 * the deep-link layer handles is pushed to it on device. Otherwise, when online, the tap goes
 * through a parent gate before the market page opens. Offline and unhandled, a tap does nothing.
 */
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Deeplink.V1;
using Constellation.Popups.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.OfflineExperience
{
    public class DeeplinkButton : MonoBehaviour
    {
        [SerializeField] private Image m_iconImage;
        [SerializeField] private TextMeshProUGUI m_text;
        private string m_url;

        public void Init(string url, string iconPath, string text)
        {
            m_url = url;
            // The icon path is a Resources path, loaded synchronously here.
            m_iconImage.sprite = Resources.Load<Sprite>(iconPath);
            m_text.text = text;
            // The listener is added on each call, so calling Init twice on one button would run
            // onClick twice per tap.
            gameObject.GetComponent<Button>().onClick.AddListener(onClick);
        }

        private void onClick()
        {
            // In the editor this branch is skipped even for handled schemes, so a tap falls to the
            // online parent-gate path.
            if (DeepLinkMessenger.IsUrlSchemeHandled(m_url) && !Application.isEditor)
            {
                DeepLinkMessenger.SerializeAndPushMessage(m_url);
            }
            else if (ConnectivityManager.Instance.IsNetworkConnected())
            {
                PopUpUtils.OpenParentGateType(AppPopups.PARENTGATESWIPE, OnParentGateFinish);
            }
        }

        private void OnParentGateFinish(bool success)
        {
            if (success)
            {
                DeepLinkMessenger.OpenMarketPage(m_url);
            }
        }
    }
}
