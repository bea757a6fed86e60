/*
 * Output command carrying quiz progress counts: answered, total, correct and incorrect. ToString
 * shows only answered against total, e.g. "ChangeProgresstOC:3 from 10"; Execute does not touch
 * the view and returns 1.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class ChangeProgresstOC : CYDAVIK.Core.V1.Frameworks.MonoMVC.OutputCommand
    {
        /// <summary>
        /// Parameters arrive answered-first, which differs from the order of the property
        /// declarations.
        /// </summary>
        public ChangeProgresstOC(int responsedQuestions, int totalQuestions, int correctAnswers, int incorrectAnswers)
        {
            this.responsedQuestions = responsedQuestions;
            this.totalQuestions = totalQuestions;
            this.correctAnswers = correctAnswers;
            this.incorrectAnswers = incorrectAnswers;
        }

        public int correctAnswers { get; set; }
        public int incorrectAnswers { get; set; }
        public int responsedQuestions { get; set; }
        public int totalQuestions { get; set; }

        public override string ToString()
        {
            return $"{GetType().Name}:{responsedQuestions} from {totalQuestions}";
        }

        protected override float Execute(View view)
        {
            return 1f;
        }
    }
}
