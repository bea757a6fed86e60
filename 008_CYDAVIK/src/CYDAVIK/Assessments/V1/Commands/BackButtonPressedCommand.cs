/*
 * Command with no payload, raised for a back button press.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class BackButtonPressedCommand : ICommand {
        public BackButtonPressedCommand() {
        }
    }
}
