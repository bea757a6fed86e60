/*
 * Commits a line drawn between two dots to the dot-to-dot model and reports the result to the
 * view. The connection counts only when the second index directly follows the first and the first
 * equals the document's current dot index. In that case the active layer takes the new texture,
 * the circle and dot colors are updated, and the current index advances. When the connection
 * reaches the last dot id, drawing input is blocked and the activity is prepared to change. A
 * DotToDotEndDrawingOC carrying the outcome is added in every case.
 */
namespace CYDAVIK.Art.V1.Dots {
	using Core.V1.Doodle;
	using Core.V1.Frameworks.MonoMVC;
	using System.Collections.Generic;
	using UnityEngine;

	public class DotToDotEndDrawingIC : UpdateLayerTextureIC {
		public DotToDotEndDrawingIC( int dotIndexFirst, int dotIndexSecond, Texture2D newlayerTextureWithLine, int origLayerId, Rect rect, Rect textureRect ) : base( newlayerTextureWithLine, origLayerId, rect, textureRect ) {
			this.dotIndexFirst = dotIndexFirst;
			this.dotIndexSecond = dotIndexSecond;
		}
		
		public int dotIndexFirst { get; set; }
		public int dotIndexSecond { get; set; }

		public override string ToString() {
			return string.Format( "{0}:{1},{2}", this.GetType().Name, dotIndexFirst, dotIndexSecond );
		}

		protected override List<OutputCommand> Execute( Model modelBase ) {
			var model = modelBase as DotToDotModel;
			var doc = model.GetDotToDotDocument();

			var commands = new List<OutputCommand>();

			// With current index 3, the pair (3, 4) connects, while (3, 5) or (2, 3) only produce
			// the failure output.
			bool connectNextDot = dotIndexFirst + 1 == dotIndexSecond && dotIndexFirst == doc.currentDotIndex;          
			
			if (connectNextDot) {
				Layer layer = doc.GetActiveLayer();
				layer.texture = newLayerTexture;

				// Both commands use the index before it is advanced, so the circle goes two dots
				// ahead of the old current dot.
				commands.Add(new UpdateCurrentCircleAroundDotPositionOC(doc.currentDotIndex + 2, 1));
				commands.Add(new DotToDotChangeDotsColorOC(dotIndexSecond, doc.currentDotIndex, 1));

				// Checked before the increment. With max id 4, connecting dot 3 to dot 4 triggers
				// the block and the activity change.
				if (doc.currentDotIndex + 1 == doc.dots.GetMaxId()) {
					commands.Add(new BlockDrawingInputOC(true, model.drawingLineTimeInterval));
					commands.Add(new PrepareToChangeActivityTypeOC(layer.texture, 2));
				}

				doc.currentDotIndex++;
			}

			commands.Add( new DotToDotEndDrawingOC( dotIndexFirst, dotIndexSecond, connectNextDot) );

			return commands;
		}
	}
}
