/*
 * Abstract page whose parameter handling also sends a page-view analytics event, and which the
 * loader notifies once extra content exists.
 */
using UnityEngine;

namespace CYDAVIK.Pages.V1
{
    public abstract class DynamicBasePage : BasePageWithParameters {
        public abstract void OnAllPendingContentInstantiated();

        public override void HandleParameters(System.Collections.Generic.Dictionary<string, string> dynamic_parameters)
        {
            base.HandleParameters(dynamic_parameters);

            SendPageViewAnalytics();
        }
    }
}
