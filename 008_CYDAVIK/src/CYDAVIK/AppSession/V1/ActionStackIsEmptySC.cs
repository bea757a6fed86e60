/*
 * Empty SynapseCommand subclass with no fields, so only its type tells it apart.
 */
using CYDAVIK.Core.Synapse.V1;
namespace CYDAVIK.AppSession.V1
{
    public class ActionStackIsEmptySC : SynapseCommand
    {
        public ActionStackIsEmptySC() {}
    }
}
