using CYDAVIK.Core.Synapse.V1;
using Constellation.Popups.V1;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Opens the popup named m_popup, handing it PopUpArgs when given.
    /// </summary>
    public class OpenPopupSC : SynapseCommand
    {
        public readonly string m_popup;

        public OpenPopupSC(string popup, PopUpArgs popUpArgs = null)
        {
            m_popup = popup;
            PopUpArgs = popUpArgs;
        }

        public PopUpArgs PopUpArgs { get; private set; }
    }
}
