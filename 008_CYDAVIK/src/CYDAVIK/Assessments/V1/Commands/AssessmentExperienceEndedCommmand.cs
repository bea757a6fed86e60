/*
 * A command naming the assessment that ended: its id, an optional instance id, and a destination
 * that is null when the caller omits it.
 */
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands
{
    public class AssessmentExperienceEndedCommmand : ICommand
    {
        public int AssessmentId;
        public int? InstanceId;
        public AssessmentExperienceInfoPayload.AssessmentContextDestination Destination;

        public AssessmentExperienceEndedCommmand(int id, int? instanceId, AssessmentExperienceInfoPayload.AssessmentContextDestination destination = null)
        {
            AssessmentId = id;
            InstanceId = instanceId;
            Destination = destination;
        }
    }
}
