using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    /// <summary>
    /// The dot-to-dot model: its levels, the colour of the joining lines and how long drawing one
    /// line takes.
    /// </summary>
    public class DotToDotModel : DrawingModel
    {
        private const int DRAW_TOOLS = 0;

        public LevelInfoContainer levels { get; set; }

        public Color lineColor { get; set; }

        public float drawingLineTimeInterval { get; set; }

        public new DrawingDocument activeDocument
        {
            get { return base.activeDocument as DrawingDocument; }
            set { base.activeDocument = value; }
        }

        public DotToDotDocument GetDotToDotDocument()
        {
            return base.activeDocument as DotToDotDocument;
        }

        /// <summary>
        /// The draw group's first tool (the pencil: the fill group the toolbox starts with would fill the picture) in the line
        /// colour, on the active layer.
        /// </summary>
        public override List<OutputCommand> GetStartDocumentCommands()
        {
            ApplyLevel(GetDotToDotDocument());
            var result = base.GetStartDocumentCommands();
            result.AddRange(new SelectToolContainerIC(DRAW_TOOLS).Invoke(this));
            result.AddRange(new SelectToolIC(0).Invoke(this));
            result.AddRange(new SelectColorIC(0, lineColor).Invoke(this));
            return result;
        }

        /// <summary>
        /// The new level's rules: the dots start again, tapping or drawing as the level says, the circle around the next dot
        /// shown or not.
        /// </summary>
        public override List<OutputCommand> GetChangeLevelDifficultyCommands(int levelDifficulty)
        {
            var result = base.GetChangeLevelDifficultyCommands(levelDifficulty);
            DotToDotDocument doc = GetDotToDotDocument();
            ApplyLevel(doc);
            doc.ResetCurrentDotIndex();
            DotToDotDrawingController.instance.ChangeAutoDrawingState(doc.levelInfo.isClickNeeded);
            result.Add(new UpdateCurrentCircleAroundDotPositionOC(doc.levelInfo.isVisibleDotHelper));
            return result;
        }

        /// <summary>
        /// The document's level (its rules) and the number of levels the selector offers.
        /// </summary>
        private void ApplyLevel(DotToDotDocument doc)
        {
            doc.levelDifficultiesCount = levels.count;
            doc.levelInfo = levels.GetById(doc.currentLevelDifficulty);
        }

        public override System.Type GetRecomendedDocumentType()
        {
            return typeof(DotToDotDocument);
        }
    }
}
