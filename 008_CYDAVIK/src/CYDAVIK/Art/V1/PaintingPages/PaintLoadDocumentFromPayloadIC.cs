/*
 * Builds a painting document from a start-activity payload and fills it with layers. Execute first
 * calls TryLoadOffsets, which reads an "offsets" JSON asset from the bundle into m_offsetInfo or
 * sets m_noOffsets. The document is then sized from the "OriginalSize" entry, or from the main
 * texture when there are no offsets. CreateLayersFromJson reads the same two fields to place one
 * layer per colour-guide texture. Execute then adds the main texture as a layer and chains tool,
 * colour and start commands, so TryLoadOffsets has to run before any sizing or layer placement.
 */
using System.Collections.Generic;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class PaintLoadDocumentFromPayloadIC : CreateNewDrawingDocumentIC
    {
        public PaintLoadDocumentFromPayloadIC()
        {
        }

        /// <summary>
        /// Loads the main texture from the bundle under the activity's background image path, so
        /// the bundle must already contain that asset.
        /// </summary>
        public PaintLoadDocumentFromPayloadIC(AssetBundle assetBundle, StartPaintingActivityPayload payload)
        {
            this.assetBundle = assetBundle;
            this.payload = payload;
            activity = new PaintActivity(payload);
            mainTexture = assetBundle.LoadAsset<Texture2D>(activity.m_backgroundImagePath);
        }

        /// <summary>
        /// Variant with a preloaded main texture; assetBundle stays unset, so Execute skips
        /// offsets and colour guides.
        /// </summary>
        public PaintLoadDocumentFromPayloadIC(StartPaintingActivityPayload paintPayload, Texture2D mainTexture)
        {
            payload = paintPayload;
            activity = new PaintActivity(paintPayload);
            this.mainTexture = mainTexture;
        }

        public Texture2D mainTexture { get; set; }

        public Texture2D[] setOfMasks { get; set; }

        public AssetBundle assetBundle { get; set; }

        public StartPaintingActivityPayload payload { get; set; }

        public PaintActivity activity { get; set; }

        /// <summary>
        /// Maps texture names to layer positions, plus an "OriginalSize" entry holding the document
        /// size; it is read only while m_noOffsets is false.
        /// </summary>
        protected Dictionary<string, Vector2> m_offsetInfo;
        protected bool m_noOffsets;

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as PaintingPagesModel;
            var doc = new PaintingPagesDocument();
            // Has to run first, because the width, height and layer positions below all read
            // m_noOffsets and m_offsetInfo. Once offsets are present, a missing "OriginalSize" or
            // main-texture key makes the indexer throw.
            TryLoadOffsets();
            // For example, an OriginalSize of (1024.0, 768.0) gives a 1024 by 768 document; the
            // int cast drops any fraction.
            doc.width = m_noOffsets ? mainTexture.width : (int)m_offsetInfo["OriginalSize"].x;
            doc.height = m_noOffsets ? mainTexture.height : (int)m_offsetInfo["OriginalSize"].y;
            InitDotToDotDocument(doc, doc.width, doc.height);
            model.activeDocument = doc;
            // Replaces the layer container that InitDotToDotDocument just prepared with the
            // colour-guide layers.
            LoadDataFromJson(doc, model);
            
            var outputCommands = new List<OutputCommand>();

            // The main texture keeps its own size and is placed at the offset stored under its
            // asset name, or at the origin when there are no offsets; it is added after the guide
            // layers.
            var add = m_noOffsets ? Vector2.zero : m_offsetInfo[mainTexture.name];
            outputCommands.AddRange(new AddLayerIC(mainTexture, new Rect(add.x, add.y, mainTexture.width, mainTexture.height)).Invoke(model));
            // Each chained command is invoked at once against the model, and its output commands
            // are collected in this order.
            outputCommands.AddRange(new SelectToolIC(0).Invoke(model));
            outputCommands.AddRange(new SelectColorIC(0, Color.green).Invoke(model));
            outputCommands.AddRange(new SelectColorIC(1, Color.blue).Invoke(model));
            outputCommands.AddRange(new StartActivityIC().Invoke(model));
            outputCommands.Add(new PaintLoadDocumentFromPayloadOC());

            return outputCommands;
        }

        public void InitDotToDotDocument(PaintingPagesDocument doc, int width, int height)
        {
            // Existing layers are cleared before the test setup sizes the document.
            doc.layers.ClearChildren();

            InitTestDrawingDocument(doc, width, height);
            doc.palette = CreateTestPallet();
        }

        public Document LoadDataFromJson(PaintingPagesDocument doc, PaintingPagesModel model)
        {
            doc.layers = CreateLayersFromJson(doc);

            // The layer with the highest id becomes the selected one.
            doc.selectedLayerId = doc.layers.GetMaxId();
            return doc;
        }

        public LayerContainer CreateLayersFromJson(PaintingPagesDocument doc)
        {
            LayerContainer layers = new LayerContainer();
            int colorGuideCount = payload.m_engineInfo.m_contentInfo.m_colorGuide.Count;
            List<Texture2D> m_colorGuideTextures = new List<Texture2D>(colorGuideCount);
            List<string> colorGuideNames = new List<string>(colorGuideCount);
            for (int i = 0; i < colorGuideCount; i++)
            {
                // Drops everything from the first dot onward, so "guide.png" becomes "guide" and
                // "a.b.png" becomes "a".
                colorGuideNames.Add(payload.m_engineInfo.m_contentInfo.m_colorGuide[i].Split('.')[0]);
            }

            // Testing the bundle inside the loop condition leaves the texture list empty when the
            // instance was built with a preloaded texture, so no guide layers are created.
            for (int i = 0; assetBundle != null && i < colorGuideCount; i++)
            {
                Texture2D t = assetBundle.LoadAsset<Texture2D>(colorGuideNames[i]);
                m_colorGuideTextures.Add(t);
            }

            foreach (var texture in m_colorGuideTextures)
            {
                // The position is looked up by the loaded texture's own name, not by the name
                // taken from the payload.
                var pos = m_noOffsets ? Vector2.zero : m_offsetInfo[texture.name];
                layers.Add(Layer.CreateLayer(new Rect(pos.x, pos.y, texture.width, texture.height), texture));
            }
            Debug.Log("Layers are placed");
            return layers;
        }

        private void TryLoadOffsets()
        {
            // A missing bundle is handled the same way as a bundle without an "offsets" asset.
            var offsets = assetBundle == null ? null : assetBundle.LoadAsset("offsets") as TextAsset;
            if (offsets == null)
            {
                Debug.Log("Can't load offsets TextAsset from bundle!");
                m_noOffsets = true;
                return;
            }
            m_noOffsets = false;
            var parsedOffsets = JsonConvert.DeserializeObject<Dictionary<string, Vector2>>(offsets.text);
            // A JSON body that deserializes to null also falls back to the no-offsets path below.
            m_offsetInfo = parsedOffsets == null ? null : new Dictionary<string, Vector2>(parsedOffsets);
            if (m_offsetInfo == null)
            {
                Debug.LogError("Can't parse offsets!");
                m_noOffsets = true;
            }
        }
    }

    /// <summary>
    /// A marker output command that closes the load sequence; its Execute does nothing on the view
    /// and returns 0.
    /// </summary>
    public class PaintLoadDocumentFromPayloadOC : OutputCommand
    {
        public PaintLoadDocumentFromPayloadOC()
        {
        }

        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }

        protected override float Execute(View view)
        {
            return 0;
        }
    }
}
