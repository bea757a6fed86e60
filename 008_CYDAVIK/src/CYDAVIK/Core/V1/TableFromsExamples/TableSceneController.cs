/*
 * Starts the table scene. Awake initialises the controller. Start creates the model and test
 * document from code when the facade's test flag is set, and otherwise loads "tablemodel" and
 * "doc_1" from streaming assets, model first in both cases.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableSceneController : CYDAVIK.Core.V1.Frameworks.MonoMVC.SceneController
    {
        private void Awake()
        {
            Init();
        }

        private void Start()
        {
            if (Facade.testCreateModelAndDocumentFromCode)
            {
                Facade.instance.Run(new TableCreateNewModelIC());
                Facade.instance.Run(new TableCreateNewDocumentIC());
            }
            else
            {
                Facade.instance.Run(new LoadModelIC(DocumentFolderType.STREAMING_ASSETS, "tablemodel", typeof(TableModel)));
                Facade.instance.Run(new LoadDocumentIC(DocumentFolderType.STREAMING_ASSETS, "doc_1", typeof(TableDocument)));
            }
        }
    }
}
