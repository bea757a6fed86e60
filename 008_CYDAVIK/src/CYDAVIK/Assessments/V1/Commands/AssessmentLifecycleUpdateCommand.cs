/*
 * Command carrying an assessment's lifecycle status, with an optional instance id and progress
 * value. Each construction logs the status under the commands log category.
 */
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class AssessmentLifecycleUpdateCommand : ICommand {
        public float? Progress;
        public int AssessmentId;
        public int? InstanceId;
        public AssessmentLifecycleStatus Status;

        /// <summary>
        /// Chains to the full constructor with a null instance id and, through the default, a null
        /// progress.
        /// </summary>
        public AssessmentLifecycleUpdateCommand(int id, AssessmentLifecycleStatus status)
            : this(id, null, status) {
        }

        public AssessmentLifecycleUpdateCommand(int id, int? instanceId, AssessmentLifecycleStatus status,
            float? progress = null) {
            CYDAVIKLog.Log(AssessmentLogCat.Commands, "Lifecycle Update Command -> " + status.ToString());
            AssessmentId = id;
            Status = status;
            Progress = progress;
            InstanceId = instanceId;
        }
    }
}
