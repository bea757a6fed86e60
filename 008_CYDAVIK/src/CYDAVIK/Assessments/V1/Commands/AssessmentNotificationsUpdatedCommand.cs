/*
 * Command with no payload; dispatching its type is the whole message.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class AssessmentNotificationsUpdatedCommand : ICommand {
        public AssessmentNotificationsUpdatedCommand() {
        }
    }
}
