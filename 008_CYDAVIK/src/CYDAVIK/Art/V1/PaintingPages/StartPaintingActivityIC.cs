/*
 * Data and commands used to start a painting activity. PaintActivity copies the fields it needs
 * from the start payload. CreateAndInitArtToolboxIC wraps the drawing document and a blank-layer
 * flag in a CreateAndInitArtToolboxOC, whose own Execute returns 0 without touching the view.
 * CreateAndInitTextLayersIC selects the active document's default drawing layer by running
 * SelectLayerIC and passing on its outputs. Both input commands stay out of history, and their
 * UnExecute returns an empty list.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Bundles;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintingPages
{
    /// <summary>
    /// The constructor does not set m_bundleSystemContainer.
    /// </summary>
    public class PaintActivity
    {
        public string m_paintsActivityName;

        public string m_defaultTool;
        public string m_defaultFillMode;
        public int m_defaultColor;
        public string m_backgroundImagePath;
        public string m_bundleUrl;
        public string m_fakeBundlePackageName;
        public BundledSystemContainer m_bundleSystemContainer;

        public PaintActivity(StartPaintingActivityPayload paintPayload)
        {
            m_paintsActivityName = paintPayload.m_engineInfo.m_activityInfo.m_name;

            m_defaultTool = paintPayload.m_engineInfo.m_contentInfo.m_defaultTool;
            m_defaultColor = paintPayload.m_engineInfo.m_contentInfo.m_defaultColor;
            m_defaultFillMode = paintPayload.m_engineInfo.m_contentInfo.m_defaultFillMode;
            // Takes the first value of the bundle path collection. ElementAt(0) throws
            // ArgumentOutOfRangeException when there are no paths.
            m_bundleUrl = paintPayload.m_engineInfo.m_unityBundleInfo.m_bundlePaths.Values.ToList().ElementAt(0);
            // Keeps only the file name without its folder or extension, so "images/page01.png"
            // becomes "page01".
            m_backgroundImagePath = Path.GetFileNameWithoutExtension(paintPayload.m_engineInfo.m_contentInfo.m_backgroundImagePath);
            m_fakeBundlePackageName = "bundle.unity3d";
        }
    }

    public class CreateAndInitArtToolboxIC : InputCommand
    {       
        public bool isLayerBlank { get; set; }

        public CreateAndInitArtToolboxIC() { }

        public CreateAndInitArtToolboxIC(bool isLayerBlank)
        {            
            this.isLayerBlank = isLayerBlank;    
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        /// <summary>
        /// The model must be a DrawingModel. The output carries its single drawing document
        /// together with the flag.
        /// </summary>
        protected override List<OutputCommand> Execute(Model modelBase)
        {
            DrawingModel model = modelBase as DrawingModel;						// one model for all drawing
            DrawingDocument doc = model.GetDrawingDocument();					// one single document containing all layers
            List<OutputCommand> outputCmds = new List<OutputCommand>();
            outputCmds.Add(new CreateAndInitArtToolboxOC(doc, isLayerBlank));

            return outputCmds;
        }

        protected override List<OutputCommand> UnExecute(Model model)
        {
            List<OutputCommand> outputCmds = new List<OutputCommand>();
            return outputCmds;
        }
    }

    public class CreateAndInitArtToolboxOC : OutputCommand
    {
        public CreateAndInitArtToolboxOC() { }
        public CreateAndInitArtToolboxOC(DrawingDocument doc, bool isLayerBlank)
        {
            this.doc = doc;
            this.isLayerBlank = isLayerBlank;
        }

        public DrawingDocument doc { get; set; }
        public bool isLayerBlank { get; set; }

        /// <summary>
        /// Gives only the type name, with no field values.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", this.GetType().Name);
        }

        override protected float Execute(View view)
        {
            return 0.0f;
        }
    }

    public class CreateAndInitTextLayersIC : InputCommand
    {
        public bool isTextLayersNeeded { get; set; }
        public RectTransform targetImageRect { get; set; }

        public CreateAndInitTextLayersIC() { }

        public CreateAndInitTextLayersIC(bool isTextLayersNeeded, RectTransform targetImageRect)
        {
            this.isTextLayersNeeded = isTextLayersNeeded;
            this.targetImageRect = targetImageRect;
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        public override string ToString()
        {
            // Reads targetImageRect.name, so the rect must be set before this is logged.
            return string.Format("NewTextInput:({0},{1})", isTextLayersNeeded, targetImageRect.name);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            DrawingModel artModel = modelBase as DrawingModel;
            // Uses the model's active document, which must be a PaintingPagesDocument.
            PaintingPagesDocument doc = artModel.activeDocument as PaintingPagesDocument;
            List<OutputCommand> outputCmds = new List<OutputCommand>();

            // Invoke runs SelectLayerIC against the same model, and its output commands are
            // appended to this command's list.
            outputCmds.AddRange(new SelectLayerIC(doc.defaultDrawingLayerId).Invoke(artModel));

            return outputCmds;
        }

        protected override List<OutputCommand> UnExecute(Model model)
        {
            List<OutputCommand> outputCmds = new List<OutputCommand>();
            return outputCmds;
        }
    }
}
