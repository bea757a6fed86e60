/*
 * Wraps one KillSwitchData value as a synapse command; the constructor sets it and only this class
 * can change it.
 */
using CYDAVIK.ResourceEnumerate;

namespace CYDAVIK.Core.Synapse.V1
{
    public class KillSwitchSC : SynapseCommand
    {
        public KillSwitchSC(  KillSwitchData data) {
            killSwitchData = data;
        }
        public KillSwitchData killSwitchData { get; private set; }
    } // KillSwitchSC
} // CYDAVIK.Core.Synapse.V1
