/*
 * Output command carrying the table to display; ToString appends the table's own ToString, and
 * Execute leaves the view untouched and returns 1.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class ShowTableOC : CYDAVIK.Core.V1.Frameworks.MonoMVC.OutputCommand
    {
        public ShowTableOC(Table questionCard)
        {
            this.questionCard = questionCard;
        }

        public Table questionCard { get; set; }

        public override string ToString()
        {
            return $"{GetType().Name}:{questionCard.ToString()}";
        }

        protected override float Execute(View view)
        {
            return 1f;
        }
    }
}
