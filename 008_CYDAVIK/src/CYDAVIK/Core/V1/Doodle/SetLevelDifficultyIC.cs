/*
 * Input command that sets the level difficulty. A drawing model builds the resulting output
 * commands itself, and any other model only gets one SetLevelDifficultyOC that echoes the value
 * back.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Changes the difficulty level (0-based) through the model. Not kept in history.
	/// </summary>
	public class SetLevelDifficultyIC : InputCommand
	{
		public SetLevelDifficultyIC()
		{
		}

		public SetLevelDifficultyIC(int levelDifficulty)
		{
			this.levelDifficulty = levelDifficulty;
		}

		public int levelDifficulty { get; set; }

		public override bool IsCommandForHistory()
		{
			return false;
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			// The cast gives null for any model that is not a drawing model, so that model is left
			// untouched and the value is only echoed.
			var drawingModel = model as DrawingModel;
			if (drawingModel != null)
			{
				return drawingModel.GetChangeLevelDifficultyCommands(levelDifficulty);
			}
			return new List<OutputCommand> { new SetLevelDifficultyOC(levelDifficulty) };
		}
	}
}
