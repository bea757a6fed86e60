/*
 * Handles a popup's two buttons. Back logs a breadcrumb click and closes the popup. Customer
 * support logs a click and asks navigation for the ParentCustomerSupport destination, leaving the
 * popup open.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;

namespace CYDAVIK.ParentDashboard.V1 {
    public class ParentMyAccountBillingItunesPopup : MonoBehaviour {

        public void OnBackButtonClicked() {
            string analyticsComponent_str = "native parents" + ":" + "native breadcrumb interaction" + ":" + "native back";
            AnalyticsReceiver.instance.LogClickEvent(analyticsComponent_str, null, null, false, null);

            // Destroying gameObject removes the whole popup object, not only this component.
            Destroy(gameObject);
        }
        public void OnCustomerSupportButtonClicked() {
            string analyticsComponent_str = "native member::native parents::native my account::native itune popup:native Customer Support";
            AnalyticsReceiver.instance.LogClickEvent(analyticsComponent_str, null, null, false, null);

            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentCustomerSupport"));
        }
    }
}
