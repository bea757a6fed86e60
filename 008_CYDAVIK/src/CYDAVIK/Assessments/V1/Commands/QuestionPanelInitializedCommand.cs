/*
 * Command handing an initialized question panel view controller to its handlers through a settable
 * property, so they can reach the panel directly.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class QuestionPanelInitializedCommand : ICommand {
        public QuestionPanelInitializedCommand(CYDAVIK.AE.V1.QuestionPanelViewController questionPanelViewController) {
            QuestionPanelViewController = questionPanelViewController;
        }

        public CYDAVIK.AE.V1.QuestionPanelViewController QuestionPanelViewController { get; set; }
    }
}
