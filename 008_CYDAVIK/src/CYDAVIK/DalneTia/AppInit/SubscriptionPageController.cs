/*
 * Draws two immediate-mode buttons, one at the top and one at the bottom edge, each a third of the
 * screen wide from the horizontal centre; both send the same navigation request back to the
 * marketing page.
 */
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.AppInit
{
    public class SubscriptionPageController : MonoBehaviour
    {
        void OnGUI()
        {
            if (GUI.Button(new Rect(Screen.width / 2, 0, Screen.width / 3, 30), "Buy subcription!"))
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC("MarketingPage"));
            }

            if (GUI.Button(new Rect(Screen.width / 2, Screen.height - 30, Screen.width / 3, 30), "Free trial!"))
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC("MarketingPage"));
            }
        }
    }
}
