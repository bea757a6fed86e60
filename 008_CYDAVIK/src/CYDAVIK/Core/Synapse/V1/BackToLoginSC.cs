/*
 * Declares a command with no fields of its own, so only its type distinguishes it from other
 * SynapseCommand messages.
 */
namespace CYDAVIK.Core.Synapse.V1
{
   public class BackToLoginSC: SynapseCommand
    {
        public BackToLoginSC()
        {
        }
    }
}
