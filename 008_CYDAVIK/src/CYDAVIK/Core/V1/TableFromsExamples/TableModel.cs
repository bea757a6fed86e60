/*
 * Model for the table quiz. On document start it runs ShowTableIC with -1, which shows the table
 * with the lowest id, and it recommends TableDocument as the document type.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableModel : CYDAVIK.Core.V1.Frameworks.MonoMVC.Model
    {
        /// <summary>
        /// Returns null when the active document is not a TableDocument.
        /// </summary>
        public TableDocument GetTableDocument()
        {
            return activeDocument as TableDocument;
        }

        public override List<OutputCommand> GetStartDocumentCommands()
        {
            var outputList = new List<OutputCommand>();
            outputList.AddRange(new ShowTableIC(-1).Invoke(this));
            return outputList;
        }

        public override Type GetRecomendedDocumentType()
        {
            return typeof(TableDocument);
        }
    }
}
