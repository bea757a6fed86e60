using System;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Assessments.V1
{
    /// <summary>
    /// An entry for the back-button history of the assessment pages; reversing it runs the action
    /// it was built with.
    /// </summary>
    public class ParentAssessmentControlReverseSC : SynapseCommand, ISynapseReversalCommand
    {
        private readonly Action m_reverseAction;

        public ParentAssessmentControlReverseSC(Action reverseAction)
        {
            m_reverseAction = reverseAction;
        }

        public void ReverseThisCommand()
        {
            if (m_reverseAction != null)
            {
                m_reverseAction();
            }
        }
    }
}
