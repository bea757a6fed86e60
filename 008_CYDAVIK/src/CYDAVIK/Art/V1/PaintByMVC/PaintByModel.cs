/*
 * Builds the commands that open a paint-by document. It takes the base list, copies the current
 * level's layers and palette onto the document and sets the difficulty count to 3. It then appends
 * level info, palette selection and the commands produced by selecting tool 0 and palette color 0.
 */
using System.Collections.Generic;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintByMVC
{
	public class PaintByModel : DrawingModel
	{
		const int PRIMARY_COLOR = 0;
		const int TOOL_INDEX = 0;
		const int MAX_DIFFICULTY = 3;

        public LevelDifficulty difficulty { get; set; }

        public PaintByDocument GetPaintBytDocument()
        {
            return activeDocument as PaintByDocument;
        }

		public override List<OutputCommand> GetStartDocumentCommands()
		{
            var bbDocument = GetPaintBytDocument();
            var outputCommands = base.GetStartDocumentCommands();

            // The document's level must be set before this runs, because both the layers and the
            // palette are read from it.
            bbDocument.layers = bbDocument.GetCurrentLevel().layers;
            bbDocument.palette = bbDocument.GetCurrentLevel().palette;
            bbDocument.levelDifficultiesCount = MAX_DIFFICULTY;

            outputCommands.Add(new PaintByShowLevelInfoOC(bbDocument.level, bbDocument.width, bbDocument.height));

            outputCommands.Add(new SelectPaletteOC(bbDocument.palette));
            outputCommands.AddRange(new SelectToolIC(TOOL_INDEX).Invoke(this));
            // The palette needs an entry with id 0, since that entry's color becomes the starting
            // primary color.
            outputCommands.AddRange(new SelectColorIC(PRIMARY_COLOR, bbDocument.palette.GetById(PRIMARY_COLOR).color).Invoke(this));

			return outputCommands;
		}
	}
}
