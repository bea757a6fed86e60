using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.AnimalPages
{
    /// <summary>
    /// Moves the animal page one animal back, in the direction given.
    /// </summary>
    public class GoToPreviousAnimalPage : SynapseCommand
    {
        public readonly bool m_isLeftDirection;

        public GoToPreviousAnimalPage(bool isLeftDirection)
        {
            m_isLeftDirection = isLeftDirection;
        }
    }
}
