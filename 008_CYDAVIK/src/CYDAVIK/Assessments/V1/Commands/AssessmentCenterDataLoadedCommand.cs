/*
 * Command reporting a list of loaded ids. The constructor replaces the field's default empty list
 * with whatever list the caller passes, including null.
 */
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class AssessmentCenterDataLoadedCommand : ICommand {
        public List<int> IdsLoaded = new List<int>();

        public AssessmentCenterDataLoadedCommand(List<int> idsLoaded) {
            IdsLoaded = idsLoaded;
        }
    }
}
