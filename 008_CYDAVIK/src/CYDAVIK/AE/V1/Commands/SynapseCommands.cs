/*
 * Defines three command objects implementing ICommand. One carries an updated answer view. One
 * pairs a question card view with the integer id of its screen. One carries a question display
 * model to show.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.AE.V1.Commands
{
    public class AssessmentAnswerViewUpdatedCommand : ICommand
    {
        public AnswerView AnswerView;
        public AssessmentAnswerViewUpdatedCommand(AnswerView answerView)
        {
            AnswerView = answerView;
        }
    }

    public class AssessmentScreenInitializedCommmand : ICommand
    {
        public AssessmentScreenInitializedCommmand(QuestionCardView questionCardView, int screenId)
        {
            QuestionCardView = questionCardView;
            ScreenId = screenId;
        }


        public QuestionCardView QuestionCardView { get; set; }

        public int ScreenId { get; set; }
    }
    public class ShowQuestionCardCommand : ICommand
    {
        public ShowQuestionCardCommand(QuestionDisplayModel questionCard)
        {
            this.questionCard = questionCard;
        }

        public QuestionDisplayModel questionCard { get; set; }

        /// <summary>
        /// Gives the type name, a colon, then the model's own text, for example
        /// "ShowQuestionCardCommand:" followed by whatever the model's ToString returns.
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}:{questionCard}";
        }
    }
}
