/*
 * Two empty marker commands whose types alone carry the event.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class StartLoadedAssessment : ICommand {
    }

    public class AssessmentExperienceCreatedCommand : ICommand {
    }
}
