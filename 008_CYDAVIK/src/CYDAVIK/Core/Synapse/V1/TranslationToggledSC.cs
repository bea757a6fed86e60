namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The user switched the translation language; labels refresh themselves.
    /// </summary>
    public class TranslationToggledSC : SynapseCommand
    {
    }
}
