/*
 * Creates a new drawing model and its tool setup, then returns the model's start output commands.
 * Execute ignores the current model and builds a DrawingModel. InitDrawingModel sets the layer cap
 * and fill textures, then InitDefaultTool builds the toolbox: three containers with the same ten
 * tool ids but different settings, one texturing container and one shape container. Texture ids
 * link fill textures to the pencil and texturing tools, and tool and container ids are the keys
 * tools are added under. The command is not kept in history.
 */
using System.Collections.Generic; 
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class CreateNewDrawingModelIC : CreateNewModelIC
	{
		/// <summary>
		/// Texture ids 1 to 8 key the fill textures. The same ids appear in PencilTool, in the
		/// TexturingTool lists and in CreateTextureFillInfoContainer, so they stay matched only if
		/// changed together.
		/// </summary>
		const int PENCIL_TEXTURE_0 = 1;
		const int PENCIL_TEXTURE_1 = 2;
		const int PENCIL_TEXTURE_2 = 3;
		const int PENCIL_TEXTURE_3 = 4;

		const int BRUSH_TEXTURE = 5;

		const int CRAYON_TEXTURE_0 = 6;
		const int CRAYON_TEXTURE_1 = 7;
		const int CRAYON_TEXTURE_2 = 8;

		/// <summary>
		/// Ids of the tools inside the texturing container, 0 to 5.
		/// </summary>
		const int TEXTURING_TOOL_PENCIL_ID = 0;
		const int TEXTURING_TOOL_THIN_MARKER_ID = 1;
		const int TEXTURING_TOOL_BRUSH_ID = 2;
		const int TEXTURING_TOOL_THICK_MARKER_ID = 3;
		const int TEXTURING_TOOL_CRAYON_ID = 4;
		const int TEXTURING_TOOL_ERASER_ID = 5;

		/// <summary>
		/// Container ids 4 and 5 follow containers 0, 1 and 2 from InitDefaultTool; no container 3
		/// is created here.
		/// </summary>
		const int TEXTURING_TOOLBOX_CONTAINER_ID = 4;
		const int SHAPE_TOOLBOX_CONTAINER_ID = 5;

		/// <summary>
		/// Tool ids 0 to 9 are reused in each of containers 0, 1 and 2, so one id picks the same
		/// kind of tool with that container's settings.
		/// </summary>
		const int PENCIL_TOOL_ID = 0;
		const int THIN_MARKER_TOOL_ID = 1;
		const int ERASER_TOOL_ID = 2;
		const int BRUSH_TOOL_ID = 3;
		const int LINE_TOOL_ID = 4;
		const int RECT_TOOL_ID = 5;
		const int BUCKET_TOOL_ID = 6;
		const int STAMP_TOOL_ID = 7;
		const int DROPPER_TOOL_ID = 8;
		const int TEXTURED_BRUSH_TOOL_ID = 9;

		/// <summary>
		/// Folder under streaming assets from which CreateTextureFillInfoContainer loads the fill
		/// textures.
		/// </summary>
		const string MODEL_TEXTURES_DIR = "hiddenpicturesmodel/initialdocs/model";

		public	CreateNewDrawingModelIC()
		{

		}

		public	CreateNewDrawingModelIC(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public int width
		{
			get;
			set;
		}

		public int height
		{
			get;
			set;
		}

		public override bool IsCommandForHistory()
		{
			return false;
		}

		public override string ToString()
		{
			return string.Format("NewDoc:({0},{1})", width, height);
		}

		protected override List<OutputCommand> Execute(Model oldModel)
		{
			// oldModel is not read. The result is the start commands of the new model, after
			// InitDrawingModel has finished its setup.
			var model = new DrawingModel();
			InitDrawingModel(model);

			return model.GetStartModelCommands();
		}

		protected virtual void InitDrawingModel(DrawingModel model)
		{
			model.maxLayerNumber = 10;
			// Fill textures come from the mask textures held by the ToolMasksController that Find
			// returns, not from CreateTextureFillInfoContainer.
			model.textureFillInfoContainer = ToolMasksController.Find().maskTextures;
			InitDefaultTool(model);
		}

		void AddShapeToolContainer(DrawingModel model, int toolContainerId)
		{
			var toolContainer = new ToolContainer();
			toolContainer.id = toolContainerId;
			// The container joins the toolbox before it is filled; the tools added afterwards
			// still land in it because the toolbox holds the same object.
			model.toolbox.Add(toolContainer);

			// Ids come from a running counter, so tools get 0 to 11 in the order added, and
			// inserting one renumbers every tool after it.
			var i = 0;
			toolContainer.Add(new LineTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, 1));
			toolContainer.Add(new RectTool(i++, 2));
			toolContainer.Add(new NgoneTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, 0, false, false, 6));
			toolContainer.Add(new NgoneTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, 0, false, false, 32));
			toolContainer.Add(new StarTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, Mathf.PI/10, false, false, 5, 0.4f, 1f));
			toolContainer.Add(new StarTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, Mathf.PI/4, true, false, 4, 0.33f, 1f));
			toolContainer.Add(new RombTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, 0, false, false));
			toolContainer.Add(new TrapezeTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, 0, false, false, 0.6f, 0.6f));
			toolContainer.Add(new CircleTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, false, false, 64));
			toolContainer.Add(new FreePoligoneShapeTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, 0, false, false, null));

			// Six points outline a square from -1 to 1 whose right side is cut in to the centre;
			// the last point repeats the first, closing the outline.
			var vertices = new List<Vector2>();
			vertices.Add(new Vector2(-1,  -1));
			vertices.Add(new Vector2( 1,  -1));
			vertices.Add(new Vector2( 0,   0));
			vertices.Add(new Vector2( 1,   1));
			vertices.Add(new Vector2(-1,   1));
			vertices.Add(new Vector2(-1,  -1));
			toolContainer.Add(new FreePoligoneShapeTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, 0, false, false, vertices));

			toolContainer.Add(new FreePoligoneShapeTool(i++, SHAPE_TOOLBOX_CONTAINER_ID, 0, false, false, null));
		}

		protected virtual ToolContainer AddTexturingToolContainer(DrawingModel model, int toolContainerId)
		{
			// Pencil, brush and crayon tools list their fill texture ids, the two marker tools
			// pass null, and the eraser is added last with white.
			var toolContainer = new ToolContainer();
			toolContainer.id = toolContainerId;
			toolContainer.Add(new TexturingTool(TEXTURING_TOOL_PENCIL_ID, new List<int>{PENCIL_TEXTURE_0, PENCIL_TEXTURE_1, PENCIL_TEXTURE_2, PENCIL_TEXTURE_3 }));
			toolContainer.Add(new TexturingTool(TEXTURING_TOOL_THIN_MARKER_ID, null));
			toolContainer.Add(new TexturingTool(TEXTURING_TOOL_BRUSH_ID, new List<int>{BRUSH_TEXTURE}));
			toolContainer.Add(new TexturingTool(TEXTURING_TOOL_THICK_MARKER_ID, null));
			toolContainer.Add(new TexturingTool(TEXTURING_TOOL_CRAYON_ID, new List<int>{CRAYON_TEXTURE_0, CRAYON_TEXTURE_1, CRAYON_TEXTURE_2}));
			toolContainer.Add(new EraserFillTool(TEXTURING_TOOL_ERASER_ID, Color.white));
			model.toolbox.Add(toolContainer);
			return toolContainer;
		}


		public virtual void InitDefaultTool(DrawingModel model)
		{
			// A new ToolBox replaces any existing one, so calling this again drops earlier
			// containers.
			model.toolbox = new ToolBox();
			var toolContainer = new ToolContainer();
			toolContainer.id = 0;
			model.toolbox.Add(toolContainer);
			toolContainer.Add(new PencilTool(PENCIL_TOOL_ID, PENCIL_TEXTURE_0));
			toolContainer.Add(new CircleBrushTool(THIN_MARKER_TOOL_ID, 30, 0.5f, false));
			toolContainer.Add(new EraserTool(ERASER_TOOL_ID, 32, 0.5f));
			toolContainer.Add(new CircleBrushTool(BRUSH_TOOL_ID, 50, 1f, true));
			toolContainer.Add(new LineTool(LINE_TOOL_ID, 5, 1));
			toolContainer.Add(new RectTool(RECT_TOOL_ID, 2));
			toolContainer.Add(new BucketTool(BUCKET_TOOL_ID, true, 32));
			toolContainer.Add(new StampTool(STAMP_TOOL_ID, 32));
			toolContainer.Add(new DropperTool(DROPPER_TOOL_ID, 2));

			// One opacity mask texture from ToolMasksController is shared by the textured brush in
			// all three containers.
			var brushtexture = ToolMasksController.Find().opacityMask;
			toolContainer.Add(new CircleBrushTexturedTool(TEXTURED_BRUSH_TOOL_ID, 18, 0.75f, brushtexture));

			toolContainer = new ToolContainer();
			toolContainer.id = 1;
			model.toolbox.Add(toolContainer);
			toolContainer.Add(new PencilTool(PENCIL_TOOL_ID, PENCIL_TEXTURE_2));
			toolContainer.Add(new CircleBrushTool(THIN_MARKER_TOOL_ID, 60, 0.75f, false));
			toolContainer.Add(new EraserTool(ERASER_TOOL_ID, 64, 0.5f));
			toolContainer.Add(new CircleBrushTool(BRUSH_TOOL_ID, 100, 1f, true));
			toolContainer.Add(new LineTool(LINE_TOOL_ID, 10, 1));
			toolContainer.Add(new RectTool(RECT_TOOL_ID, 8));
			toolContainer.Add(new BucketTool(BUCKET_TOOL_ID, true, 32));
			toolContainer.Add(new StampTool(STAMP_TOOL_ID, 32));
			toolContainer.Add(new DropperTool(DROPPER_TOOL_ID, 32));
			toolContainer.Add(new CircleBrushTexturedTool(TEXTURED_BRUSH_TOOL_ID, 35, 0.95f, brushtexture));


			toolContainer = new ToolContainer();
			toolContainer.id = 2;
			model.toolbox.Add(toolContainer);
			toolContainer.Add(new PencilTool(PENCIL_TOOL_ID, PENCIL_TEXTURE_2));
			toolContainer.Add(new CircleBrushTool(THIN_MARKER_TOOL_ID, 15, 0.75f, false));
			toolContainer.Add(new EraserTool(ERASER_TOOL_ID, 16, 0.5f));
			toolContainer.Add(new CircleBrushTool(BRUSH_TOOL_ID, 100, 1f, true));
			toolContainer.Add(new LineTool(LINE_TOOL_ID, 2, 1));
			toolContainer.Add(new RectTool(RECT_TOOL_ID, 8));
			toolContainer.Add(new BucketTool(BUCKET_TOOL_ID, true, 32));
			toolContainer.Add(new StampTool(STAMP_TOOL_ID, 32));
			toolContainer.Add(new DropperTool(DROPPER_TOOL_ID, 32));
			toolContainer.Add(new CircleBrushTexturedTool(TEXTURED_BRUSH_TOOL_ID, 5, 9.95f, brushtexture));


			// The texturing and shape containers are appended after containers 0 to 2.
			AddTexturingToolContainer(model, TEXTURING_TOOLBOX_CONTAINER_ID);
			AddShapeToolContainer(model, SHAPE_TOOLBOX_CONTAINER_ID);

		}

		/// <summary>
		/// Loads each fill texture by file name from MODEL_TEXTURES_DIR and pairs it with its
		/// texture id, with no rotation: ids 1 to 4 are pencil, 5 is brush and 6 to 8 are crayon.
		/// </summary>
		public virtual TextureFillInfoContainer CreateTextureFillInfoContainer()
		{
			var returnValue = new TextureFillInfoContainer();

			var pencilFullFill0 = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, MODEL_TEXTURES_DIR, "pencilfill2");
			returnValue.Add(new TextureFillInfo(PENCIL_TEXTURE_0, FillingTextureRotation.NO_ROTATION, pencilFullFill0));

			var pencilFullFill1 = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, MODEL_TEXTURES_DIR, "pencilfill3");
			returnValue.Add(new TextureFillInfo(PENCIL_TEXTURE_1, FillingTextureRotation.NO_ROTATION, pencilFullFill1));

			var pencilFullFill2 = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, MODEL_TEXTURES_DIR, "pencilfill4");
			returnValue.Add(new TextureFillInfo(PENCIL_TEXTURE_2, FillingTextureRotation.NO_ROTATION, pencilFullFill2));

			var pencilFullFill3 = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, MODEL_TEXTURES_DIR, "pencilfill5");
			returnValue.Add(new TextureFillInfo(PENCIL_TEXTURE_3, FillingTextureRotation.NO_ROTATION, pencilFullFill3));

			var brushFullFill0 = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, MODEL_TEXTURES_DIR, "brushfill2");
			returnValue.Add(new TextureFillInfo(BRUSH_TEXTURE, FillingTextureRotation.NO_ROTATION, brushFullFill0));

			var crayonFullFill0 = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, MODEL_TEXTURES_DIR, "crayonfill2");
			returnValue.Add(new TextureFillInfo(CRAYON_TEXTURE_0, FillingTextureRotation.NO_ROTATION, crayonFullFill0));

			var crayonFullFill1 = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, MODEL_TEXTURES_DIR, "crayonfill3");
			returnValue.Add(new TextureFillInfo(CRAYON_TEXTURE_1, FillingTextureRotation.NO_ROTATION, crayonFullFill1));

			var crayonFullFill2 = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, MODEL_TEXTURES_DIR, "crayonfill5");
			returnValue.Add(new TextureFillInfo(CRAYON_TEXTURE_2, FillingTextureRotation.NO_ROTATION, crayonFullFill2));
			return returnValue;
		}
	}
}
