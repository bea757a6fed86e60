/*
 * Table quiz document: its tables and a per-question time limit, plus selectedTableId, which is
 * marked NoSerialization.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableDocument : CYDAVIK.Core.V1.Frameworks.MonoMVC.Document
    {
        public float maxTimePerQuestion { get; set; }
        public TableContainer tables { get; set; }

        [NoSerialization] public int selectedTableId { get; set; }

        /// <summary>
        /// Test factory: initialises history, attaches the three test tables and sets the limit to
        /// 30.
        /// </summary>
        public static Document Test_Create()
        {
            var doc = new TableDocument();
            doc.InitHistory();
            doc.tables = TableContainer.Test_Create();
            doc.maxTimePerQuestion = 30;
            return doc;
        }
    }
}
