using System;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
    /// <summary>
    /// Gives the action stack the webview's check of whether the back button may act now.
    /// </summary>
    public class WebviewCanGoBackSC : SynapseCommand
    {
        public readonly Func<bool> m_canGoBackDelegate;

        public WebviewCanGoBackSC(Func<bool> canGoBackDelegate)
        {
            m_canGoBackDelegate = canGoBackDelegate;
        }
    }
}
