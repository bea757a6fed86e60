using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The model of the drawing activities: the toolbox, the fill textures and the layer limit.
	/// </summary>
	public class DrawingModel : Model
	{
		public DrawingModel()
		{
			toolbox = new ToolBox();
			maxLayerNumber = 10;
		}

		public ToolBox toolbox { get; set; }

		public TextureFillInfoContainer textureFillInfoContainer { get; set; }

		public int maxLayerNumber { get; set; }

		public DrawingDocument GetDrawingDocument()
		{
			return activeDocument as DrawingDocument;
		}

		public override Type GetRecomendedDocumentType()
		{
			return typeof(DrawingDocument);
		}

		/// <summary>
		/// Commands for a change of difficulty level (0-based); the document keeps the level.
		/// </summary>
		public virtual List<OutputCommand> GetChangeLevelDifficultyCommands(int levelDifficulty)
		{
			var doc = GetDrawingDocument();
			if (doc != null)
			{
				doc.currentLevelDifficulty = levelDifficulty;
			}
			return new List<OutputCommand> { new SetLevelDifficultyOC(levelDifficulty) };
		}

		/// <summary>
		/// Lets the tools drop the textures they hold.
		/// </summary>
		public void ReleaseTools()
		{
			if (toolbox == null)
			{
				return;
			}
			foreach (var container in toolbox.children.Values)
			{
				foreach (var tool in container.children.Values)
				{
					tool.Release();
				}
			}
		}
	}
}
