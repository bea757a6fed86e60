/*
 * Command carrying the new on or off state of the no-response toggle.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class AssessmentNoResponseToggledCommand : ICommand {
        public AssessmentNoResponseToggledCommand(bool isOn) {
            IsOn = isOn;
        }

        public bool IsOn { get; set; }
    }
}
