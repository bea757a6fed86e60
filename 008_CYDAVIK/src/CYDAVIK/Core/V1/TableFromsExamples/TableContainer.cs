/*
 * Container of tables, with a factory that builds fixed test data.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableContainer : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableContainer<Table>
    {
        /// <summary>
        /// Ids come from pre-incrementing a counter that starts at 0, so the tables get ids 1, 2
        /// and 3 with protoIds 19, 20 and 21. Each table gets a display name and four empty rows
        /// with ids 0 to 3.
        /// </summary>
        public static TableContainer Test_Create()
        {
            var tables = new TableContainer();
            var id = 0;
            var table1 = new Table(++id, 19);
            table1.name = "First table";
            table1.Add(new Row(0));
            table1.Add(new Row(1));
            table1.Add(new Row(2));
            table1.Add(new Row(3));
            tables.Add(table1);

            var table2 = new Table(++id, 20);
            table2.name = "Second table";
            table2.Add(new Row(0));
            table2.Add(new Row(1));
            table2.Add(new Row(2));
            table2.Add(new Row(3));
            tables.Add(table2);

            var table3 = new Table(++id, 21);
            table3.name = "Third table";
            table3.Add(new Row(0));
            table3.Add(new Row(1));
            table3.Add(new Row(2));
            table3.Add(new Row(3));
            tables.Add(table3);

            return tables;
        }
    }
}
