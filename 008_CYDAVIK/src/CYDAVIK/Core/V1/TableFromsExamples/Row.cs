/*
 * Table row: a container of Cell objects identified by its id.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class Row : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableContainer<Cell>
    {
        public Row()
        {
        }

        public Row(int id)
        {
            this.id = id;
        }
    }
}
