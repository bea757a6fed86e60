/*
 * Starts the numbered-painting scene. Awake initialises the controller. Start builds the model and
 * document from code when the facade's test flag is set, and otherwise loads "paintbyexamplemodel"
 * and "doc_1" from streaming assets; the model command runs first in both branches.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintBySceneController : DrawingSceneController
    {
        private void Awake()
        {
            Init();
        }

        private void Start()
        {
            if (Facade.testCreateModelAndDocumentFromCode)
            {
                Facade.instance.Run(new PaintByExampleCreateNewModelIC());
                Facade.instance.Run(new PaintByExampleCreateNewDocumentIC());
            }
            else
            {
                Facade.instance.Run(new LoadModelIC(DocumentFolderType.STREAMING_ASSETS, "paintbyexamplemodel", typeof(PaintByExampleModel)));
                Facade.instance.Run(new LoadDocumentIC(DocumentFolderType.STREAMING_ASSETS, "doc_1",
                    typeof(PaintByDocument)));
            }
        }
    }
}
