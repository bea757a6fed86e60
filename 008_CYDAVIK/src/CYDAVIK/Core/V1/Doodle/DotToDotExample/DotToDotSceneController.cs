/*
 * Initialises the scene on Awake. On Start, it creates the dot-to-dot model and then loads
 * document doc_1 from streaming assets as a DotToDotDocument, in that order.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample {
    public class DotToDotSceneController : DrawingSceneController {
        private void Awake() {
            Init();
        }

        private void Start() {
            Facade.instance.Run(new DotToDotCreateNewModelIC());
            Facade.instance.Run(new LoadDocumentIC(DocumentFolderType.STREAMING_ASSETS, "doc_1", typeof(DotToDotDocument)));
        }
    } 
}
