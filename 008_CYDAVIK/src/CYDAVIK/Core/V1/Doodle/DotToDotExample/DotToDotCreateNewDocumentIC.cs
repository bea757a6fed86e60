/*
 * Builds a new dot-to-dot document sized to a background texture loaded from streaming assets. It
 * fills the document with five test dots, a palette and four levels, then makes it the model's
 * active document. It then chains layer and activity commands and returns their combined output
 * commands in the order they ran.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;
namespace CYDAVIK.Core.V1.Doodle.DotToDotExample {
    public class DotToDotCreateNewDocumentIC : CreateNewDrawingDocumentIC {
        protected override List<OutputCommand> Execute(Model model) {
            // The texture's width and height set the document size, so the document needs this
            // texture to load.
            Texture2D backTexture = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, "dottodotexamplemodel/initialdocs/doc_0_for_test_from_code", "test_back");

            DotToDotDocument document = new DotToDotDocument();
            // Width and height are passed in here for the base initialisation and are also set on
            // the document again below.
            CreateEmptyDotToDot(document, backTexture.width, backTexture.height);

            // The new document is set on the model before the sub-commands below are invoked with
            // that model.
            model.activeDocument = document;

            document.width = backTexture.width;
            document.height = backTexture.height;

            List<OutputCommand> result = new List<OutputCommand>();

            // The background texture layer is added first, then an empty layer; the output order
            // follows this sequence.
            result.AddRange(new AddLayerIC(backTexture, false).Invoke(model));
            result.AddRange(new AddLayerIC().Invoke(model));
            result.AddRange(new StartActivityIC().Invoke(model));
            return result;
        }

        public void CreateEmptyDotToDot(DotToDotDocument doc, int width, int height) {
            InitTestDrawingDocument(doc, width, height);

            CreateTestDots(doc);
            doc.palette = CreateTestPallet();
            CreateTestLayers(doc);
        }

        /// <summary>
        /// Creates five dots with ids 0 to 4, which the drawing commands walk in id order through
        /// currentDotIndex. Any existing dot container is replaced, not appended to.
        /// </summary>
        public void CreateTestDots(DotToDotDocument doc) {
            doc.dots = new DotInfoContainer();
            doc.dots.ClearChildren();
            doc.dots.Add(new DotInfo(0, new Vector2(-201, -117)));
            doc.dots.Add(new DotInfo(1, new Vector2(44, -153)));
            doc.dots.Add(new DotInfo(2, new Vector2(67, -27)));
            doc.dots.Add(new DotInfo(3, new Vector2(-188, 38)));
            doc.dots.Add(new DotInfo(4, new Vector2(-52, 84)));
        }
        /// <summary>
        /// Level ids 0 to 3 are the keys that GetById looks up when the model reads the flags for
        /// the current difficulty.
        /// </summary>
        public void CreateTestLayers(DotToDotDocument doc) {
            doc.levels = new LevelInfoContainer();
            doc.levels.ClearChildren();
            doc.levels.Add(new LevelInfo(0, true, true, 4));
            doc.levels.Add(new LevelInfo(1, true, false, 4));
            doc.levels.Add(new LevelInfo(2, false, true, 0));
            doc.levels.Add(new LevelInfo(3, false, false, 0));
        }
    } 
}
