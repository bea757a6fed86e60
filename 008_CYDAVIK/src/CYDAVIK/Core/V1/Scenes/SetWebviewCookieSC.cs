/*
 * A Synapse command that carries one cookie string, fixed at construction.
 */
using CYDAVIK.Core.Synapse.V1;


namespace CYDAVIK.Core.V1.Scenes
{
    public class SetWebviewCookieSC : SynapseCommand
    {
        public SetWebviewCookieSC(string cookie)
        {
            m_cookie = cookie;
        }

        public string m_cookie { get; private set; }
    }
}
