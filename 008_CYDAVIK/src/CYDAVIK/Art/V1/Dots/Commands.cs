/*
 * Pairs input commands, which read the dot-to-dot model, with output commands that carry the
 * result to the view. Each InputCommand.Execute builds a list of output commands from its own
 * fields or from the active DotToDotDocument. Each OutputCommand.Execute here does no view work
 * and returns 0, so the data reaches the view only through the output command's properties. The
 * board-scaling pairs read the active layer's texture so the view can fit the board to it. The
 * circle pair carries a dot index and an active flag.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
    /// <summary>
    /// Copies the target rectangle and both flags unchanged into a ScaleAndPositionBoardOC and
    /// reads nothing from the model.
    /// </summary>
    public class ScaleAndPositionBoardIC : InputCommand
    {
        public ScaleAndPositionBoardIC()
        {

        }

        public ScaleAndPositionBoardIC(UnityEngine.Rect targetPosition, bool isLevelBeginning = false, bool isWholeActivityGoesWithScaleOne = false)
        {
            this.targetPosition = targetPosition;
            this.isLevelBeginning = isLevelBeginning;
            this.isWholeActivityGoesWithScaleOne = isWholeActivityGoesWithScaleOne;
        }

        public UnityEngine.Rect targetPosition
        {
            get; set;
        }

        public bool isLevelBeginning
        {
            get; set;
        }

        public bool isWholeActivityGoesWithScaleOne
        {
            get; set;
        }
        public override string ToString()
        {
            // Only the type name and rectangle are printed, so two commands that differ only in
            // their flags log the same text.
            return string.Format("{0}:{1}", GetType().Name, targetPosition);
        }
        protected override List<OutputCommand> Execute(Model modelBase)
        {
            return new List<OutputCommand>() { new ScaleAndPositionBoardOC(targetPosition, isLevelBeginning, isWholeActivityGoesWithScaleOne) };
        }
    }

    public class ScaleAndPositionBoardOC : OutputCommand
    {
        public ScaleAndPositionBoardOC() { }

        public ScaleAndPositionBoardOC(UnityEngine.Rect targetPosition, bool isLevelBeginning = false, bool isWholeActivityGoesWithScaleOne = false, int tick = 0)
            : base(tick)
        {
            this.targetPosition = targetPosition;
            this.isLevelBeginning = isLevelBeginning;
            this.isWholeActivityGoesWithScaleOne = isWholeActivityGoesWithScaleOne;
        }

        public UnityEngine.Rect targetPosition
        {
            get; set;
        }

        public bool isLevelBeginning
        {
            get; set;
        }

        public bool isWholeActivityGoesWithScaleOne
        {
            get; set;
        }
        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, targetPosition);
        }
        /// <summary>
        /// Does nothing with the view and returns 0; the rectangle and flags are available only
        /// through this command's properties.
        /// </summary>
        protected override float Execute(View view)
        {
            return 0;
        }
    }

    public class ScaleBoardForPhonesIC : InputCommand
    {
        public ScaleBoardForPhonesIC()
        {
        }
        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }
        /// <summary>
        /// Casts the model with as, so it relies on being run against a DotToDotModel. The texture
        /// passed on is whatever the active layer holds when the command runs.
        /// </summary>
        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DotToDotModel;
            var activeDoc = model.GetDotToDotDocument();
            List<OutputCommand> cmds = new List<OutputCommand>();
            var Texture2D = activeDoc.GetActiveLayer().texture;

            cmds.Add(new ScaleBoardForPhonesOC(Texture2D));

            return cmds;
        }
    }

    public class ScaleBoardForPhonesOC : OutputCommand
    {
        public ScaleBoardForPhonesOC() { }

        public ScaleBoardForPhonesOC(UnityEngine.Texture2D targetTexture, int tick = 0)
            : base(tick)
        {
            this.targetTexture = targetTexture;
        }

        public UnityEngine.Texture2D targetTexture { get; set; }

        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }
        protected override float Execute(View view)
        {
            return 0;
        }
    }

    public class ScaleBoardForTabletsIC : InputCommand
    {
        public ScaleBoardForTabletsIC()
        {

        }
        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }
        /// <summary>
        /// Same as the phone variant except for the output type, which lets listeners register for
        /// the two cases separately.
        /// </summary>
        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DotToDotModel;
            var activeDoc = model.GetDotToDotDocument();
            List<OutputCommand> cmds = new List<OutputCommand>();
            var Texture2D = activeDoc.GetActiveLayer().texture;

            cmds.Add(new ScaleBoardForTabletsOC(Texture2D));

            return cmds;
        }
    }

    public class ScaleBoardForTabletsOC : OutputCommand
    {

        public ScaleBoardForTabletsOC() { }

        public ScaleBoardForTabletsOC(UnityEngine.Texture2D targetTexture, int tick = 0)
            : base(tick)
        {
            this.targetTexture = targetTexture;
        }

        public UnityEngine.Texture2D targetTexture { get; set; }

        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }
        protected override float Execute(View view)
        {
            return 0;
        }
    }

    public class ShowGameOverWindowOC : OutputCommand
    {
        public ShowGameOverWindowOC() { }

        /// <summary>
        /// With both constructors present, new ShowGameOverWindowOC() binds to the parameterless
        /// one, because C# prefers the overload that needs no default arguments; this one runs only
        /// when a tick is passed.
        /// </summary>
        public ShowGameOverWindowOC(int tick = 0)
            : base(tick)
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

    public class UpdateCurrentCircleAroundDotPositionIC : InputCommand
    {
        /// <summary>
        /// There is no parameterless constructor, so this command must always be built with the dot
        /// index.
        /// </summary>
        public UpdateCurrentCircleAroundDotPositionIC(int dotIndex)
        {
            this.dotIndex = dotIndex;
        }

        public int dotIndex
        {
            get; set;
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            return new List<OutputCommand>() { new UpdateCurrentCircleAroundDotPositionOC(dotIndex) };
        }
    }

    /// <summary>
    /// The three constructors set different defaults. new() gives dotIndex 0 and isActive true.
    /// new(5) gives dotIndex 5 with isActive and isStateUpdateNeeded left false. new(false) gives
    /// dotIndex 0, isActive false and isStateUpdateNeeded true. Only the index form passes a tick
    /// to the base.
    /// </summary>
    public class UpdateCurrentCircleAroundDotPositionOC : OutputCommand
    {
        public UpdateCurrentCircleAroundDotPositionOC()
        {
            dotIndex = 0;
            isActive = true;
        }
        public UpdateCurrentCircleAroundDotPositionOC(int dotIndex, int tick = 0)
            : base(tick)
        {
            this.dotIndex = dotIndex;
        }
        public UpdateCurrentCircleAroundDotPositionOC(bool isActive)
        {
            this.isActive = isActive;
            // Marks this as an on/off change rather than a move, which tells it apart from the
            // index constructor that leaves the flag false.
            isStateUpdateNeeded = true;
        }

        public int dotIndex { get; set; }
        public bool isStateUpdateNeeded { get; set; }
        public bool isActive { get; set; }

        public override string ToString()
        {
            // Prints only dotIndex, so an on/off command built from the bool constructor logs as
            // index 0.
            return string.Format("{0}:{1}", GetType().Name, dotIndex);
        }
        protected override float Execute(View view)
        {
            return 0;
        }
    }
}
