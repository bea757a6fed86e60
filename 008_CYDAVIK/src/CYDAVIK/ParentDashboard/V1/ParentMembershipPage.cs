using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Membership page of My Account for members who do not pay through iTunes: back, customer
    /// support and the billing page.
    /// </summary>
    public class ParentMembershipPage : GroupedPage
    {
        private Dictionary<string, System.Action> m_childActions;

        protected override void Awake()
        {
            m_childActions = new Dictionary<string, System.Action>()
            {
                {"BackButton", OnBackButtonPressed},
                {"CustomerSupport", OnCustomerSupportPressed},
                {"Billing", OnBillingPressed}
            };
            base.Awake();
        }

        /// <summary>
        /// The page plays no audio; the answer only ends the loading indicator.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        private void OnBillingPressed()
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentDashMyAccountBilling"));
        }

        private void OnCustomerSupportPressed()
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentCustomerSupport", null, false));
        }

        private void OnBackButtonPressed()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        protected override void SetupPointerEventHandler(UnityEngine.GameObject child, PointerEventHandler pointerEventHandler)
        {
            System.Action buttonDelegate;
            if (m_childActions.TryGetValue(child.name, out buttonDelegate))
            {
                pointerEventHandler.OnTapAction += buttonDelegate;
            }
        }
    }
}
