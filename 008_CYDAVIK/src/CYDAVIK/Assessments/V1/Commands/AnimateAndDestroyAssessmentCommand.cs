/*
 * Command carrying one flag, WasCancel, for the handlers that animate and then tear down an
 * assessment.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class AnimateAndDestroyAssessmentCommand : ICommand {
        public AnimateAndDestroyAssessmentCommand(bool wasCancel) {
            WasCancel = wasCancel;
        }

        public bool WasCancel { get; set; }
    }
}
