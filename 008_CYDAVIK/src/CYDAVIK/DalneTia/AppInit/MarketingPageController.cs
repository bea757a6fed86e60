/*
 * Shows the progress indicator on Start and draws two immediate-mode buttons that send navigation
 * requests: one to the login page, and one to a subscription page whose name has the market info
 * string appended.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.AppInit
{
    public class MarketingPageController : MonoBehaviour
    {
        void Start()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
        }

        void OnGUI()
        {
            // Each rect starts at the horizontal centre, is a third of the screen wide and 30
            // pixels high; the second button sits on the bottom edge.
            if (GUI.Button(new Rect(Screen.width / 2, 0, Screen.width / 3, 30), "Go to login Server Ok"))
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC("LoginPage"));
            }

            if (GUI.Button(new Rect(Screen.width / 2, Screen.height - 30, Screen.width / 3, 30), "got to subscription"))
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC("SubscriptionPage"+MarketAndLanguage.GetMarketInfoString()));
            }
        }


    }
}
