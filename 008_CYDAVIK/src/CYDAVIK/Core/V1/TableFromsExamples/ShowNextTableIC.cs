/*
 * Moves the table document's selection one table back or forward, then shows that table. Past
 * either end, it shows a message instead, naming the first or last table and giving the table
 * count.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class ShowNextTableIC : CYDAVIK.Core.V1.Frameworks.MonoMVC.InputCommand
    {
        public ShowNextTableIC(bool toPreviosTable)
        {
            this.toPreviosTable = toPreviosTable;
        }

        private bool toPreviosTable { get; set; }

        public override string ToString()
        {
            return $"{GetType().Name}:toPreviosTable={toPreviosTable}";
        }

        /// <summary>
        /// Needs the active document to be a TableDocument. The selected id is overwritten before
        /// the check, so after passing an end it stays negative.
        /// </summary>
        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var doc = (modelBase.activeDocument as TableDocument);
            var outputList = new List<CYDAVIK.Core.V1.Frameworks.MonoMVC.OutputCommand>();
            if (toPreviosTable)
            {
                doc.selectedTableId = doc.tables.GetPrevChildId(doc.selectedTableId);
            }
            else
            {
                doc.selectedTableId = doc.tables.GetNextChildId(doc.selectedTableId);
            }

            // A negative id from GetPrevChildId or GetNextChildId is treated as no further table;
            // with three tables the message reads "This is a last table of 3)" or the same with
            // "first".
            if (doc.selectedTableId < 0)
            {
                outputList.Add(new ShowMessageOC("No Table",
                    "This is a " + (toPreviosTable ? "first" : "last") + " table of " + doc.tables.count + ")", 0));
            }
            else
            {
                // Display is delegated to ShowTableIC, and its output is appended.
                outputList.AddRange(new ShowTableIC(doc.selectedTableId).Invoke(modelBase));
            }

            return outputList;
        }
    }
}
