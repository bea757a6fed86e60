/*
 * Moves a finished dot-to-dot board into the painting-pages activity.
 * ChangeActivityToPaintingPagesIC builds a new PaintingPagesModel and replays that model's start
 * commands and a new-document command on it. It then clears the old model's history and ends with
 * ChangeActivityToPaintingPagesOC, which the converter handles by swapping drawing controllers and
 * building the toolbox. The conversion pair only captures the layer view set, colour and tool
 * together with the currently selected layer id.
 */
using System.Collections.Generic;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Art.V1.PaintingPages;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
    public class ChangeActivityToPaintingPagesIC : CreateNewDrawingModelArtToolboxIC
    {
        public ChangeActivityToPaintingPagesIC()
        {

        }
        public ChangeActivityToPaintingPagesIC(TextureFillInfoContainer textureMasksContainer)
        {
            this.textureMasksContainer = textureMasksContainer;
        }
        public ChangeActivityToPaintingPagesIC(int levelDifficulty, UnityEngine.Texture2D boardTexture)
        {
            this.levelDifficulty = levelDifficulty;
            this.boardTexture = boardTexture;
        }

        public int levelDifficulty
        {
            get; set;
        }

        public UnityEngine.Texture2D boardTexture
        {
            get; set;
        }

        public TextureFillInfoContainer textureMasksContainer
        {
            get; set;
        }

        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }
        /// <summary>
        /// The list is built in a fixed order. The model update comes first, then the new model's
        /// start commands, then the document and layer commands and the history clear. The
        /// change-activity command comes last, after every command built for the new model.
        /// </summary>
        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DotToDotModel;
            var activeDoc = model.GetDotToDotDocument();
            List<OutputCommand> cmds = new List<OutputCommand>();
            // Values given to the constructor are overwritten here: difficulty and board texture
            // always come from the active dot document when the command runs.
            levelDifficulty = activeDoc.currentLevelDifficulty;
            boardTexture = activeDoc.GetActiveLayer().texture;

            PaintingPagesModel ppChangedModel = new PaintingPagesModel();
            // Masks are taken from the tool-masks controller found when the command runs.
            ppChangedModel.textureFillInfoContainer = ToolMasksController.Find().maskTextures;
            cmds.Add(new UpdateModelOC(ppChangedModel));

            InitDefaultTool(ppChangedModel);
            cmds.AddRange(ppChangedModel.GetStartModelCommands());

            // The new document is created from the dot document and invoked directly on the new
            // model, so its output commands join this list instead of running separately.
            cmds.AddRange(new PaintingPagesCreateNewDocumentIC(activeDoc).Invoke(ppChangedModel));
            // Uses the dot document's selected layer id and layer list, the same document the new
            // painting document was created from.
            cmds.Add(new UpdateLayersListOC(activeDoc.selectedLayerId, activeDoc.layers));

            // History is cleared on the old dot model, and the commands that call returns are
            // added to this list too.
            cmds.AddRange(new ClearHistoryIC().Invoke(model));
            
            // Passes the dot document's base layer id and its current active layer id as the
            // previous active layer, with tick 3.
            cmds.Add(new ChangeActivityToPaintingPagesOC(ppChangedModel.activeDocument as DrawingDocument, levelDifficulty, boardTexture, activeDoc.baseLayerID, activeDoc.GetActiveLayer().id, 3));

            return cmds;
        }
    }

    public class ChangeActivityToPaintingPagesOC : OutputCommand
    {
        public ChangeActivityToPaintingPagesOC() { }

        /// <summary>
        /// baseLayerId and previousActiveLayerId default to 0 when omitted; tick goes to the base
        /// command.
        /// </summary>
        public ChangeActivityToPaintingPagesOC(DrawingDocument doc, int levelDifficulty, UnityEngine.Texture2D boardTexture, int baseLayerId = 0, int previousActiveLayerId = 0, int tick = 0)
            : base(tick)
        {
            this.levelDifficulty = levelDifficulty;
            this.boardTexture = boardTexture;
            this.doc = doc;
            this.baseLayerId = baseLayerId;
            this.previousActiveLayerId = previousActiveLayerId;
        }

        public DrawingDocument doc
        {
            get; set;
        }

        public int levelDifficulty
        {
            get; set;
        }

        public UnityEngine.Texture2D boardTexture
        {
            get; set;
        }

        public int baseLayerId
        {
            get; set;
        }

        public int previousActiveLayerId
        {
            get; set;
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

    public class ConvertDrawingDocumentIntoPaintingPagesIC : InputCommand
    {
        public ConvertDrawingDocumentIntoPaintingPagesIC()
        {

        }
        public ConvertDrawingDocumentIntoPaintingPagesIC(LayerViewSet layerViewSet, UnityEngine.Color activeColor, Tool activeTool)
        {
            this.layerViewSet = layerViewSet;
            this.activeColor = activeColor;
            this.activeTool = activeTool;
        }

        public LayerViewSet layerViewSet
        {
            get; set;
        }

        public UnityEngine.Color activeColor
        {
            get; set;
        }

        public Tool activeTool
        {
            get; set;
        }

        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }
        /// <summary>
        /// Reads only the selected layer id from the dot document. The view set, colour and tool
        /// come from the constructor, so the parameterless constructor leaves them at their
        /// defaults: null view set and tool, and a colour with all components zero.
        /// </summary>
        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DotToDotModel;
            var activeDoc = model.GetDotToDotDocument();
            List<OutputCommand> cmds = new List<OutputCommand>();
            int defaultLayerId = activeDoc.selectedLayerId;

            cmds.Add(new ConvertDrawingDocumentIntoPaintingPagesOC(layerViewSet, defaultLayerId, activeColor, activeTool));
            return cmds;
        }
    }

    /// <summary>
    /// Carries the layer view set, colour and tool along with the layer id that was selected in the
    /// dot document when the input command ran; Execute does no view work.
    /// </summary>
    public class ConvertDrawingDocumentIntoPaintingPagesOC : OutputCommand
    {
        public ConvertDrawingDocumentIntoPaintingPagesOC() { }

        public ConvertDrawingDocumentIntoPaintingPagesOC(LayerViewSet layerViewSet, int defaultLayerId, UnityEngine.Color activeColor, Tool activeTool, int tick = 0)
            : base(tick)
        {
            this.layerViewSet = layerViewSet;
            this.defaultLayerId = defaultLayerId;
            this.activeColor = activeColor;
            this.activeTool = activeTool;
        }

        public LayerViewSet layerViewSet
        {
            get; set;
        }
        public int defaultLayerId
        {
            get; set;
        }
        public UnityEngine.Color activeColor
        {
            get; set;
        }
        public Tool activeTool
        {
            get; set;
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
