/*
 * Carries a string parameter map; AnimalPageLoader reads its "id" entry to switch to another
 * animal.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.Synapse.V1 {
    public class ChangeAnimalPageSC : SynapseCommand {
        public Dictionary<string, string> m_parameters;

        public ChangeAnimalPageSC(Dictionary<string, string> parameters) {
            this.m_parameters = parameters;
        }
    }
}
