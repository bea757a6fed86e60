using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
    /// <summary>
    /// The translation was switched while a webview page is up; the page reloads.
    /// </summary>
    public class WebviewToggleTranslationSC : SynapseCommand
    {
    }
}
