/*
 * Table: a container of Row objects, with an id and a protoId set by the second constructor.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class Table : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableContainer<Row>
    {
        public Table()
        {
        }

        public Table(int id, int protoId)
        {
            this.id = id;
            this.protoId = protoId;
        }
    }
}
