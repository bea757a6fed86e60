/*
 * Selects a table in the table document. If a table with that id exists, it emits ShowTableOC for
 * it; otherwise it returns an empty list.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class ShowTableIC : CYDAVIK.Core.V1.Frameworks.MonoMVC.InputCommand
    {
        public ShowTableIC(int cardId)
        {
            this.cardId = cardId;
        }

        public int cardId { get; set; }

        public override string ToString()
        {
            return $"{GetType().Name}:{cardId}";
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var tableModel = model as TableModel;
            var doc = tableModel.GetTableDocument();
            var cards = doc.tables;
            // A negative cardId is replaced by the container's lowest id and written back to this
            // command; TableModel passes -1, so with test tables 1 to 3, table 1 is shown.
            if (cardId < 0)
                cardId = cards.GetMinId();
            // The selection is stored even when no table has that id.
            doc.selectedTableId = cardId;
            var outputList = new List<CYDAVIK.Core.V1.Frameworks.MonoMVC.OutputCommand>();
            var table = cards.GetById(cardId);
            if (table != null)
            {
                outputList.Add(new ShowTableOC(table));
            }
            return outputList;
        }
    }
}
