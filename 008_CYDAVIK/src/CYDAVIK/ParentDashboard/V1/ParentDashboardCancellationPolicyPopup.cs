/*
 * Shows the cancellation-policy popup in the parent account area. Each button logs a click
 * breadcrumb and then closes the popup. The process button branches on the stored payment type:
 * iTunes subscribers get a device-specific billing prefab loaded from an asset bundle, and
 * everyone else gets the cancellation-policy web view. Taps on the main text are hit-tested
 * against its TextMeshPro links, and the terms-and-conditions link uses the same handler as the
 * dedicated button.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.UserData;
using UnityEngine;
using TMPro;
using CYDAVIK.Core.V1.Settings;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentDashboardCancellationPolicyPopup : MonoBehaviour
    {
        private const string ITUNES_POPUP_PREFAB_NAME_PREFIX = "MyAccount_Billing_Itunes_";
		private const string ITUNES_POPUP_PREFAB_NAME_SUFFIX_PHONE = "Phone";
		private const string ITUNES_POPUP_PREFAB_NAME_SUFFIX_TABLET = "Tablet";

        public TextMeshProUGUI mainTextFieldPro;
        public Camera m_camera;

        public void OnBackButtonClicked()
        {
            string breadcrumb = "native parents:native breadcrumb interaction:native back";
            AnalyticsReceiver.instance.LogClickEvent(breadcrumb);
            Destroy(gameObject);
        }

        public void OnProcessButtonClicked()
        {
            string breadcrumb = "native member::native parents::native my account::native cancellation policy popup::cancellation policy";
            AnalyticsReceiver.instance.LogClickEvent(breadcrumb);

            // The payment type is lowercased before the comparison, so "iTunes" or "ITUNES" also
            // match. Any other value, including an empty string, falls through to the web view.
            if (UserDataManager.instance.MasterUserData.GetSubscriptionInfoData.subscriptionInfo.currentPaymentType.ToLower() == "itunes")
            {
                string popupName = null;
                // Picks the prefab variant by device: a phone loads
                // "MyAccount_Billing_Itunes_Phone", and every other device type loads the "Tablet"
                // variant.
                if(QualityManager.GetDeviceType() == HandheldType.PHONE)
                {
                    popupName = ITUNES_POPUP_PREFAB_NAME_PREFIX + ITUNES_POPUP_PREFAB_NAME_SUFFIX_PHONE;
                }
                else
                {
                    popupName = ITUNES_POPUP_PREFAB_NAME_PREFIX + ITUNES_POPUP_PREFAB_NAME_SUFFIX_TABLET;
                }

                BundleStorage.instance.GetInstantiatedGameObject(popupName, OnInstantiatedItunesPopup, null, this);
            }
            else
            {
                ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.CANCELLATION_POLICY);
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Completion callback for the bundle load. It ignores the success flag and the
        /// instantiated object, and only logs and closes this popup.
        /// </summary>
        private void OnInstantiatedItunesPopup(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
		    Debug.Log("ITUNES_POPUP_PREFAB_NAME Instantiated");
            Destroy(gameObject);
        }

        public void OnCancelButtonClicked()
        {
            string breadcrumb = "native member::native parents::native my account::native cancellation policy popup::cancel";
            AnalyticsReceiver.instance.LogClickEvent(breadcrumb);
            Destroy(gameObject);
        }

        public void OnTermsAndConditionsClicked()
        {
            string breadcrumb = "native member::native parents::native my account::native cancellation policy popup::terms and conditions";
            AnalyticsReceiver.instance.LogClickEvent(breadcrumb);
            ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.TERMS_AND_CONDITIONS);
            Destroy(gameObject);
        }

        public void OnContentSectionClicked()
        {
            // Both references are assigned on the object; if either is missing, taps on the text
            // do nothing.
            if(m_camera != null && mainTextFieldPro != null)
            {
                // Returns -1 when the pointer is not over any link; otherwise the value indexes
                // the text's link table.
                int intersectIndex = TMP_TextUtilities.FindIntersectingLink(mainTextFieldPro, Input.mousePosition, m_camera);
                if(intersectIndex != -1)
                {
                    TMP_LinkInfo linkInfo = mainTextFieldPro.textInfo.linkInfo[intersectIndex];
                    // Only the TERMS_AND_CONDITIONS link ID is handled, and other link IDs are
                    // ignored.
                    switch(linkInfo.GetLinkID())
                    {
                        case "TERMS_AND_CONDITIONS":
                        {
                            OnTermsAndConditionsClicked();
                            break;
                        }
                    }
                }
            }
        }
    }
}
