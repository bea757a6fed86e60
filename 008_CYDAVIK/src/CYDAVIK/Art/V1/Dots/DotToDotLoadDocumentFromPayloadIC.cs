/*
 * Builds a dot-to-dot drawing document from a start payload and sets it as the model's active
 * document. A constructor takes the payload and either loads the background texture and an
 * optional "offsets" JSON asset from the activity bundle, or is handed the texture directly.
 * Execute sizes the document from the offsets' "OriginalSize" entry or from the texture, then
 * fills dots, labels, color-guide layers and level info from the payload. It adds the background
 * as a layer and chains tool, color and start-activity input commands, returning all their output
 * commands in order. Dot and label Y values are flipped against docSize, so docSize must be set
 * before the Create*FromJson helpers run.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    using Label = Core.V1.Doodle.Label;

    public class DotToDotLoadDocumentFromPayloadIC : CreateNewDrawingDocumentIC
    {
        public DotToDotLoadDocumentFromPayloadIC() : base()
        {

        }

        /// <summary>
        /// Bundle key taken from the activity controller; every asset lookup in this class
        /// (background, offsets, color-guide layers) goes through it.
        /// </summary>
        private string m_cidBundleKey;

        /// <summary>
        /// The bundle key is read first because the texture and offsets lookups below both need it.
        /// </summary>
        public DotToDotLoadDocumentFromPayloadIC(StartDotsActivityPayload<DotsLevel> payload) : base()
        {
            m_cidBundleKey = DotToDotActivityController.Find().cidBundleKey;
            this.payload = payload;
            activity = new DotsActivity(payload);

            mainTexture = ActivityBundleLoader.Instance.GetAsset<Texture2D>(m_cidBundleKey, activity.m_backgroundImagePath);
            // The asset path doubles as the key into offsetInfo that Execute uses to position the
            // background layer.
            mainTextureName = activity.m_backgroundImagePath;
            mainTextureSize = new Vector2(mainTexture.width, mainTexture.height);
            // Offsets are loaded last so useStandartMode is decided before Execute runs.
            InitializeDotShapesMap();
            InitializeOffsetInfo();
        }

        /// <summary>
        /// Takes the texture as given and does not read the bundle key or call
        /// InitializeOffsetInfo, so the key, mainTextureName and offsetInfo stay unset and
        /// useStandartMode stays false.
        /// </summary>
        public DotToDotLoadDocumentFromPayloadIC(StartDotsActivityPayload<DotsLevel> dotsPayload, Texture2D mainTexture) : base()
        {
            payload = dotsPayload;
            activity = new DotsActivity(dotsPayload);
            this.mainTexture = mainTexture;
            InitializeDotShapesMap();
        }

        public string mainTextureName { get; set; }

        public Vector2 mainTextureSize { get; set; }

        /// <summary>
        /// Set by Execute before any dot, label or layer is built; its height is the reference for
        /// flipping Y coordinates.
        /// </summary>
        public Vector2 docSize { get; set; }

        public Texture2D mainTexture { get; set; }

        public Texture2D[] setOfMasks { get; set; }

        public StartDotsActivityPayload<DotsLevel> payload { get; set; }

        public DotsActivity activity { get; set; }

        /// <summary>
        /// Maps the payload's point-style string to a shape; only "dot" and "star" are present.
        /// </summary>
        public Dictionary<string, DotToDotDocument.DotShapes> dotShapes { get; set; }

        /// <summary>
        /// Offsets from the bundle, keyed by asset name, plus an "OriginalSize" entry holding the
        /// document size.
        /// </summary>
        public Dictionary<string, Vector2> offsetInfo { get; set; }

        /// <summary>
        /// True when the bundle has no offsets asset; the document then takes the main texture's
        /// size and every layer is placed at the origin.
        /// </summary>
        public bool useStandartMode { get; set; }

        private void InitializeDotShapesMap()
        {
            dotShapes = new Dictionary<string, DotToDotDocument.DotShapes>();

            dotShapes.Add("dot", DotToDotDocument.DotShapes.DOT);
            dotShapes.Add("star", DotToDotDocument.DotShapes.STAR);
        }

        /// <summary>
        /// Resets the flag on each call; when the asset is missing it switches to standard mode and
        /// leaves any earlier offsetInfo in place.
        /// </summary>
        public void InitializeOffsetInfo()
        {
            useStandartMode = false;
            TextAsset offsetsData = ActivityBundleLoader.Instance.GetAsset<TextAsset>(m_cidBundleKey, "offsets");

            if (offsetsData == null)
            {
                useStandartMode = true;
                return;
            }

            // Expects the text to be a JSON object from asset name to Vector2.
            offsetInfo = new Dictionary<string, Vector2>(JsonConvert.DeserializeObject<Dictionary<string, Vector2>>(offsetsData.text));
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DotToDotModel;

            DotToDotDocument doc = new DotToDotDocument();
            // Example: an "OriginalSize" of (2048, 1536) gives a 2048x1536 document whatever the
            // texture's own size; without offsets the texture dimensions are used.
            if (!useStandartMode && offsetInfo != null)
            {
                docSize = offsetInfo["OriginalSize"];

                doc.width = (int)docSize.x;
                doc.height = (int)docSize.y;
            }
            else
            {
                doc.width = mainTexture.width;
                doc.height = mainTexture.height;
                docSize = new Vector2(doc.width, doc.height);
            }
            // Init runs first and LoadDataFromJson then replaces its dots, labels and layers; the
            // order matters because the later step overwrites what the earlier one created.
            InitDotToDotDocument(doc, (int)docSize.x, (int)docSize.y);
            model.activeDocument = doc;

            // Sets the dot shape before the payload data is loaded; LoadDataFromJson also fills
            // model.levels, which the next step reads.
            LoadDataFromJsonWithoutDots(doc, (int)docSize.x, (int)docSize.y);
            LoadDataFromJson(doc, model);

            model.activeDocument.currentLevelDifficulty = model.levels.GetMinId();

            doc.currentDotIndex = doc.dots.GetMinId();

            var retVal = new List<OutputCommand>();

            // The background's position comes from offsetInfo under its texture name; in standard
            // mode it sits at (0, 0). Either way the rect keeps the texture's own size, not the
            // document size.
            Vector2 objectLayerOffset = Vector2.zero;
            if (!useStandartMode)
            {
                objectLayerOffset = offsetInfo[mainTextureName];
            }
            var rect = new Rect(objectLayerOffset.x, objectLayerOffset.y, mainTexture.width, mainTexture.height);
            retVal.AddRange(new AddLayerIC(mainTexture, rect).Invoke(model));

            // Reads the active layer straight after AddLayerIC ran and records its id as the base
            // layer.
            doc.baseLayerID = doc.GetActiveLayer().id;

            // Tool 0 and color slots 0 (red) and 1 (blue) are chosen before StartActivityIC, so
            // the activity starts with a fully set-up document.
            retVal.AddRange(new SelectToolIC(0).Invoke(model));
            retVal.AddRange(new SelectColorIC(0, Color.red).Invoke(model));
            retVal.AddRange(new SelectColorIC(1, Color.blue).Invoke(model));
            retVal.AddRange(new StartActivityIC().Invoke(model));

            return retVal;
        }

        /// <summary>
        /// Clears layers, runs the base drawing-document setup and gives the document empty label
        /// and test dot containers plus a test palette.
        /// </summary>
        public void InitDotToDotDocument(DotToDotDocument doc, int width, int height)
        {
            doc.layers.ClearChildren();

            InitTestDrawingDocument(doc, width, height);

            doc.dots = new DotInfoContainer();
            doc.labels = new LabelContainer();
            doc.dots.TestInit();
            doc.palette = CreateTestPallet();
        }

        public Document LoadDataFromJsonWithoutDots(DotToDotDocument doc, int width, int height)
        {
            InitTestDrawingDocument(doc, width, height);
            doc.palette = CreateTestPallet();
            doc.dotShapes = SpecifyDotShapeFromJson();
            return doc;

        }

        public Document LoadDataFromJson(DotToDotDocument doc, DotToDotModel model)
        {
            doc.dots = CreateDotsFromJson();
            doc.labels = CreateLabelsFromJson();
            doc.layers = CreateLayersFromJson();
            model.levels = CreateLevelInfoFromJson();
            doc.selectedLayerId = doc.layers.GetMaxId();
            doc.currentDotIndex = doc.dots.GetMinId();


            return doc;
        }

        /// <summary>
        /// Dot ids run 0..n-1 in payload order. Y is flipped: with docSize.y 1536 and m_pointY 100,
        /// the dot lands at y 1436.
        /// </summary>
        public DotInfoContainer CreateDotsFromJson()
        {
            var index = 0;
            Debug.Log("Placing dots");
            DotInfoContainer dots = new DotInfoContainer();

            List<CYDAVIK.DalneTia.Activities.V1.DotInfo> sourceDots = payload.m_engineInfo.m_contentInfo.m_dots;
            foreach (var sourceDot in sourceDots)
            {
                dots.Add(new DotInfo(index, new Vector2(sourceDot.m_pointX, ((int)docSize.y - sourceDot.m_pointY))));
                index++;
            }
            Debug.Log("Dots are placed");
            return dots;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any point style other than "dot"
        /// or "star".
        /// </summary>
        public DotToDotDocument.DotShapes SpecifyDotShapeFromJson()
        {
            DotToDotDocument.DotShapes dotShape;
            string shapeResult = payload.m_engineInfo.m_contentInfo.m_pointStyle;
            dotShape = dotShapes[shapeResult];
            return dotShape;
        }

        /// <summary>
        /// Labels come from the same payload dot list as the dots, one per dot and in the same
        /// order, using each dot's label coordinates with the same Y flip.
        /// </summary>
        public LabelContainer CreateLabelsFromJson()
        {
            var index = 0;
            Debug.Log("Placing labels");
            LabelContainer labelsContainer = new LabelContainer();

            List<CYDAVIK.DalneTia.Activities.V1.DotInfo> sourceLabels = payload.m_engineInfo.m_contentInfo.m_dots;
            foreach (var sourceLabel in sourceLabels)
            {
                labelsContainer.Add(new Label(sourceLabel.m_label, new Vector2(sourceLabel.m_labelX, ((int)docSize.y - sourceLabel.m_labelY))));
                index++;
            }
            Debug.Log("Labels are placed");
            return labelsContainer;
        }

        /// <summary>
        /// One layer per color-guide entry, in payload order. Each entry's name up to its first '.'
        /// ("guide_1.png" becomes "guide_1") is used as both the bundle asset name and the offsets
        /// key.
        /// </summary>
        public LayerContainer CreateLayersFromJson()
        {
            Debug.Log("Placing layers");
            LayerContainer layersContainer = new LayerContainer();

            int layersNum = payload.m_engineInfo.m_contentInfo.m_colorGuide.Count;

            List<Texture2D> sourceLayersAsset = new List<Texture2D>(layersNum);
            List<Vector2> sourceLayersOfsets = new List<Vector2>(layersNum);

            List<string> sourceLayersFilenames = new List<string>(layersNum);
            for (int i = 0; i < layersNum; i++)
            {
                sourceLayersFilenames.Add(payload.m_engineInfo.m_contentInfo.m_colorGuide[i].Split('.')[0]);
            }

            for (int i = 0; i < layersNum; i++)
            {
                var layerTex = ActivityBundleLoader.Instance.GetAsset<Texture2D>(this.m_cidBundleKey, sourceLayersFilenames[i]);
                sourceLayersAsset.Add(layerTex);

                if (!useStandartMode)
                {
                    // The indexer throws KeyNotFoundException if the offsets asset has no entry
                    // for this layer name.
                    Vector2 offset = offsetInfo[sourceLayersFilenames[i]];
                    sourceLayersOfsets.Add(offset);
                }
            }

            if (!useStandartMode)
            {
                for (int currentLayer = 0; currentLayer < layersNum; currentLayer++)
                {
                    Texture2D currentTex = sourceLayersAsset[currentLayer];
                    float offsetX = sourceLayersOfsets[currentLayer].x;
                    float offsetY = sourceLayersOfsets[currentLayer].y;

                    // Each layer's rect takes its offset as position and its texture's size.
                    layersContainer.Add(Layer.CreateLayer(new Rect(offsetX, offsetY, currentTex.width, currentTex.height), currentTex, Color.black));
                }
            }
            else
            {
                foreach (Texture2D layerTex in sourceLayersAsset)
                {
                    layersContainer.Add(Layer.CreateLayer(new Rect(0, 0, layerTex.width, layerTex.height), layerTex, Color.black));
                }
            }

            Debug.Log("Layers are placed");

            return layersContainer;
        }

        /// <summary>
        /// Level ids are numbered 0, 1, 2 in dictionary enumeration order. The dictionary keys are
        /// dropped; only the auto-draw and visible-dot settings are kept.
        /// </summary>
        public LevelInfoContainer CreateLevelInfoFromJson()
        {
            var index = 0;
            Debug.Log("Adding level details");
            LevelInfoContainer levelInfoContainer = new LevelInfoContainer();

            Dictionary<string, DotsLevel> sourceLevels = payload.m_engineInfo.m_contentInfo.m_levelInfo;

            foreach (var pair in sourceLevels)
            {
                levelInfoContainer.Add(new LevelInfo(index, pair.Value.m_autoDraw, pair.Value.m_visibleDot));
                index++;
            }

            Debug.Log("Finished loading level details");

            return levelInfoContainer;
        }
    }
}
