/*
 * Creates the test table document from code and makes it the model's active document. It then
 * appends the output of StartActivityIC run on that model.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableCreateNewDocumentIC : CYDAVIK.Core.V1.Frameworks.MonoMVC.CreateNewDocumentIC
    {
        public TableCreateNewDocumentIC()
        {
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            model.activeDocument = TableDocument.Test_Create();
            var outputList = new List<OutputCommand>();
            outputList.AddRange(new StartActivityIC().Invoke(model));
            return outputList;
        }
    }
}
