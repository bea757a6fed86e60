/*
 * Command holding the navigation destination that handlers should move the assessment to.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class AssessmentNavigationCommand : ICommand {
        public AssessmentNavigationDestination Destination;

        public AssessmentNavigationCommand(AssessmentNavigationDestination destination) {
            Destination = destination;
        }
    }
}
