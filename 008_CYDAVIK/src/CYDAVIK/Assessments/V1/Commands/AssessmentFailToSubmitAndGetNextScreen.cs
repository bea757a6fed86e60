/*
 * A data-free command; its type alone carries the meaning to handlers.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands
{
    public class AssessmentFailToSubmitAndGetNextScreen : ICommand
    {
        public AssessmentFailToSubmitAndGetNextScreen() { }
    }
}
