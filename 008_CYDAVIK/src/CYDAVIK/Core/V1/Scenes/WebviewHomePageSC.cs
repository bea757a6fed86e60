using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
    /// <summary>
    /// Sets the page the webview treats as its home page.
    /// </summary>
    public class WebviewHomePageSC : SynapseCommand
    {
        public readonly string m_scene;

        public WebviewHomePageSC(string scene)
        {
            m_scene = scene;
        }
    }
}
