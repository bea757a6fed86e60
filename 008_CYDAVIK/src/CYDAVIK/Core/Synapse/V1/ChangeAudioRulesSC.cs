using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Asks the audio player to switch to another rule set (which sound groups block, stop or
    /// quieten others).
    /// </summary>
    public class ChangeAudioRulesSC : SynapseCommand
    {
        public readonly BaseAudioRules m_rules;

        public ChangeAudioRulesSC(BaseAudioRules rules)
        {
            m_rules = rules;
        }
    }
}
