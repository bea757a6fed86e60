/*
 * A command carrying the UI Button that was pressed; the public setter lets handlers replace it.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine.UI;

namespace CYDAVIK.Assessments.V1.Commands
{
    public class AssessmentButtonPressedCommand : ICommand
    {
        public AssessmentButtonPressedCommand(Button button)
        {
            Button = button;
        }

        public Button Button { get; set; }
    }
}
