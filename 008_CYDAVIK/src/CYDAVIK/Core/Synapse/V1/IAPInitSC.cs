/*
 * A SynapseCommand subclass with no fields, carrying no data beyond its type.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public class IAPInitSC : SynapseCommand
    {
        public IAPInitSC() { }
    }
}
