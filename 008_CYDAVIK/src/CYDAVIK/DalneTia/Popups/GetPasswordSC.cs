/*
 * Synapse command whose only payload is a settable password string set at construction.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.Popups
{
    public class GetPasswordSC : SynapseCommand
    {
        public GetPasswordSC(string p_password)
        {
            m_password = p_password;
        }

        public string m_password { get; set; }
    }
}
