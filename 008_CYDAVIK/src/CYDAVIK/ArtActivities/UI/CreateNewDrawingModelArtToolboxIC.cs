/*
 * Builds the toolbox for a new drawing model with five containers. These are draw (0), text (1),
 * line (2) and shape (3), plus a masked-fill container (4) that the base class's
 * AddTexturingToolContainer adds. Container 4 is selected at the start. Tool ids are unique only
 * inside a container; 0 recurs in every one, and each container built here ends with an eraser
 * under id 15.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using UnityEngine;
using CYDAVIK.ArtActivities.UI.ArtTollBox;
namespace CYDAVIK.ArtActivities.UI
{
	public class CreateNewDrawingModelArtToolboxIC : CreateNewDrawingModelIC
	{
		/// <summary>
		/// Public so other code can select the masked-fill container by id; it must match the id
		/// passed to AddTexturingToolContainer below.
		/// </summary>
		public const int TOOL_CONTAINER_ID_MASKED_FILL = 4;

		private const int SQUARE_TOOL_ID				= 0;
		private const int RECTANGLE_TOOL_ID				= 1;
		private const int CIRCLE_TOOL_ID				= 2;
		private const int OVAL_TOOL_ID					= 3;
		private const int RHOMB_TOOL_ID					= 4;
		private const int TRIANGLE_TOOL_ID				= 5;
		private const int TRAPEZE_TOOL_ID				= 6;
		private const int STAR_TOOL_ID					= 7;
		private const int ROUNDED_STAR_TOOL_ID			= 8;
		private const int BIG_STAR_TOOL_ID				= 9;
		private const int FLOWER_BIG_PETALS__TOOL_ID	= 10;
		
		/// <summary>
		/// Ids 0–5 line up with ToolPanel's voiceover switch: pencil, felt tip (thin marker),
		/// brush, marker (thick marker), crayon and eraser. Ids 6–8 are not used in the draw
		/// container.
		/// </summary>
		private const int PENCIL_TOOL_ID                = 0;
		private const int THIN_MARKER_ID                = 1;
		private const int BRUSH_TOOL_ID                 = 2;
		private const int THICK_MARKER_TOOL_ID          = 3;
		private const int CRAYON_TOOL_ID                = 4;
		private const int ERASER_TOOL_ID                = 5;
		private const int TEXTURED_BRUSH_TOOL_ID        = 9;
		
		private const int TEXT_PENCIL_TOOL_ID           = 0;
		
		private const int LINE_TOOL_0_ID                = 0;
		private const int LINE_TOOL_1_ID                = 1;
		private const int LINE_TOOL_2_ID                = 2;
		private const int LINE_TOOL_3_ID                = 3;
		private const int LINE_TOOL_4_ID                = 4;
		private const int LINE_TOOL_5_ID                = 5;
		private const int LINE_TOOL_6_ID                = 6;
		private const int LINE_TOOL_7_ID                = 7;
		private const int LINE_TOOL_8_ID                = 8;
		
		private const int INPUT_TEXT_ERASER_TOOL_ID     = 15;

		
		public CreateNewDrawingModelArtToolboxIC(){}

		public CreateNewDrawingModelArtToolboxIC(
			int width, 
			int height
		) : base(width, height)
		{
			this.width = width;
			this.height = height;
		}

		#region implemented abstract members of CreateNewDrawingModelIC
		/// <summary>
		/// Replaces model.toolbox outright, so any toolbox already on the model is discarded.
		/// </summary>
		public override void InitDefaultTool(DrawingModel model)
		{
			model.toolbox = new ToolBox();			

			var drawToolContainer = new ToolContainer();
			drawToolContainer.id = 0;			
			model.toolbox.Add(drawToolContainer);


			drawToolContainer.Add (new PencilWithMasking(PENCIL_TOOL_ID, 				1, 		 1.0f, false));
			drawToolContainer.Add (new FeltTipWithMasking(THIN_MARKER_ID, 				2, 		 1.0f, false));
			drawToolContainer.Add (new BrushWithMasking(BRUSH_TOOL_ID, 					30, 	 0.4f, false));
			// The thick marker is a BrushWithMasking instance under id 3, not a separate marker
			// class.
			drawToolContainer.Add (new BrushWithMasking(THICK_MARKER_TOOL_ID,			12, 	 100f, false));
			drawToolContainer.Add (new CrayonWithMasking(CRAYON_TOOL_ID, 				2, 		 1.0f, false));
			// The draw container holds two erasers: id 5, which ToolPanel's eraser button reaches,
			// and id 15, which the other containers also carry.
			drawToolContainer.Add (new EraserWithMasking(ERASER_TOOL_ID, 				INPUT_TEXT_ERASER_TOOL_ID, 0.7f));
			drawToolContainer.Add (new EraserWithMasking(INPUT_TEXT_ERASER_TOOL_ID, 	INPUT_TEXT_ERASER_TOOL_ID, 0.5f));
			
			// ToolMasksController.Find() must return a live controller here, or building the
			// textured brush throws before the later containers exist.
			var opacityMask = ToolMasksController.Find().opacityMask;
			drawToolContainer.Add (new CircleBrushTexturedTool(TEXTURED_BRUSH_TOOL_ID, 	18, 	 0.75f, opacityMask));


			var textToolContainer = new ToolContainer();
			textToolContainer.id = 1;			
			model.toolbox.Add(textToolContainer);
			// Tool 0 of the text container is a BrushWithMasking even though its constant is named
			// for a pencil.
			textToolContainer.Add (new BrushWithMasking(TEXT_PENCIL_TOOL_ID, 			1, 		 1.0f, false));			
			textToolContainer.Add (new EraserWithMasking(INPUT_TEXT_ERASER_TOOL_ID, 	INPUT_TEXT_ERASER_TOOL_ID, 0.5f));


			var lineToolContainer = new ToolContainer();
			lineToolContainer.id = 2;			
			model.toolbox.Add(lineToolContainer);
			
			lineToolContainer.Add (new LineTool(LINE_TOOL_0_ID, 						12, 	 100f));
			lineToolContainer.Add (new LineTool(LINE_TOOL_1_ID, 						9, 		 100f));
			lineToolContainer.Add (new LineTool(LINE_TOOL_2_ID, 						7, 		 100f));
			lineToolContainer.Add (new LineTool(LINE_TOOL_3_ID, 						5, 		 100f));
			lineToolContainer.Add (new LineTool(LINE_TOOL_4_ID, 						2, 		 100f));
			lineToolContainer.Add (new LineTool(LINE_TOOL_5_ID, 						1, 		 100f));
			lineToolContainer.Add (new DashLineTool(LINE_TOOL_6_ID, 					7, 		 10, 13, 13));
			lineToolContainer.Add (new DashLineTool(LINE_TOOL_7_ID, 					5, 		 10, 10, 10));
			lineToolContainer.Add (new DotLineTool(LINE_TOOL_8_ID, 						1, 		 6, 1, 6));
			lineToolContainer.Add (new EraserWithMasking(INPUT_TEXT_ERASER_TOOL_ID, 	INPUT_TEXT_ERASER_TOOL_ID, 0.5f));
			

            var shapeToolContainer = new ToolContainer();
            shapeToolContainer.id = 3;			
            model.toolbox.Add(shapeToolContainer);            

            // The third argument 0.125f * 2f * Mathf.PI evaluates to π/4 ≈ 0.785. For the triangle
            // below, 0.25f * 2f * Mathf.PI gives π/2 ≈ 1.571.
            shapeToolContainer.Add(new NgoneTool(SQUARE_TOOL_ID, 						3, 										    0.125f * 2f * Mathf.PI, true, true, 4, 3f));                        
			shapeToolContainer.Add(new RectangleTool(RECTANGLE_TOOL_ID, 				3, 											0, true, true, 1, 0.6f, 3f));
            shapeToolContainer.Add (new CircleTool(CIRCLE_TOOL_ID, 						3, 										    true, true, 64, 3f));
			shapeToolContainer.Add(new OvalTool(OVAL_TOOL_ID, 							3, 											false, true, 64, 0.4f, 3f));
			shapeToolContainer.Add (new Parallelogram(RHOMB_TOOL_ID, 					3, 											0, true, true, 0.6f, 3f));
			shapeToolContainer.Add (new NgoneTool(TRIANGLE_TOOL_ID, 					3, 										    0.25f * 2f * Mathf.PI, true, true, 3, 3f));
            shapeToolContainer.Add (new Trapeze(TRAPEZE_TOOL_ID, 						3, 											0, true, true, 0.6f, 1, 0.6f, 3f));


            shapeToolContainer.Add (new StarTool(STAR_TOOL_ID, 							3, 										    0.9377889f, true, true, 5, 0.4f, 3f));
            // 0.05f * 2f * Mathf.PI evaluates to 0.1π ≈ 0.314. The flower tool uses the same
            // value.
            shapeToolContainer.Add (new Star5Tool(ROUNDED_STAR_TOOL_ID, 				3, 										    0.05f * 2f * Mathf.PI, true, true, 5, 0.4f, 3f));
            shapeToolContainer.Add (new StarTool(BIG_STAR_TOOL_ID, 						3, 										    0.9377889f, true, true, 5, 0.6f, 3f));
            shapeToolContainer.Add(new FlowerEightBigPetalTool(FLOWER_BIG_PETALS__TOOL_ID, 3,  		0.05f * 2f * Mathf.PI, true, true, 5, 0.4f, 3f));

            shapeToolContainer.Add(new EraserWithMasking(INPUT_TEXT_ERASER_TOOL_ID, 	INPUT_TEXT_ERASER_TOOL_ID, 0.5f));
            // Runs after containers 0–3 are added, so the masked-fill container becomes the fifth
            // entry.
            AddTexturingToolContainer(model, TOOL_CONTAINER_ID_MASKED_FILL);
			// The new model starts on masked fill rather than on the draw container.
			model.toolbox.selectedToolContainerId = TOOL_CONTAINER_ID_MASKED_FILL;
		}
		#endregion
	}
}
