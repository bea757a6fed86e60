/*
 * Builds a test numbered-painting document from code. It loads a background texture from streaming
 * assets, sizes a new PaintByDocument to it and fills in five fixed regions. It then makes that
 * document active, adds the texture as a layer and starts the activity.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintByExampleCreateNewDocumentIC : CreateNewDrawingDocumentIC
    {
        public PaintByExampleCreateNewDocumentIC()
        {
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var texture = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, "paintbymodel/initialdocs/doc_0_for_test_from_code", "test_back");
            var doc = new PaintByDocument();
            InitTestDrawingDocument(doc, texture.width, texture.height);
            CreateTestRegionForColor(doc);
            // The document is made active before AddLayerIC and StartActivityIC are invoked, so
            // both run against the model that holds it.
            model.activeDocument = doc;
            doc.width = texture.width;
            doc.height = texture.height;
            var outputList = new List<OutputCommand>();
            outputList.AddRange(new AddLayerIC(texture, false, -1).Invoke(model));
            outputList.AddRange(new StartActivityIC().Invoke(model));
            return outputList;
        }

        /// <summary>
        /// Replaces elements with five regions using palette ids 2, 5, 5, 7 and 7. The first vector
        /// is the label's local position and the second is the texture pixel tested; e.g. the first
        /// region is checked at pixel (10, 10).
        /// </summary>
        public void CreateTestRegionForColor(PaintByDocument doc)
        {
            doc.elements = new PaintByElementContainer();
            doc.elements.ClearChildren();
            doc.elements.Add(new PaintByElement(2, new Vector2(-298, -219), new Vector2(10, 10)));
            doc.elements.Add(new PaintByElement(5, new Vector2(-222, -116), new Vector2(5, 259)));
            doc.elements.Add(new PaintByElement(5, new Vector2(238, -25), new Vector2(625, 259)));
            doc.elements.Add(new PaintByElement(7, new Vector2(-240, 100), new Vector2(11, 370)));
            doc.elements.Add(new PaintByElement(7, new Vector2(113, 100), new Vector2(600, 370)));
        }
    }
}
