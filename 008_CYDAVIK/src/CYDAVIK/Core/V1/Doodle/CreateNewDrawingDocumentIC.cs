/*
 * Builds a fresh drawing document and fills it with sample content by running other input commands
 * against the model. Execute sets the new document as active first, since the nested commands act
 * on the active document. It then collects each nested command's output commands in call order.
 * The command is kept out of history, and its UnExecute does nothing.
 */
using System.Collections.Generic; 
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class CreateNewDrawingDocumentIC : CreateNewDocumentIC
	{
		public	CreateNewDrawingDocumentIC()
		{

		}

		public	CreateNewDrawingDocumentIC(int width, int height)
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

		/// <summary>
		/// Palette ids 1 to 7 and 9 to 12 are used, with id 8 left out; ActiveColorId 1 selects the
		/// red entry.
		/// </summary>
		public ColorInfoContainer CreateTestPallet()
		{
			var returnValue = new ColorInfoContainer();
			returnValue.ClearChildren();

			returnValue.Add(new ColorInfo(1, Color.red));
			returnValue.Add(new ColorInfo(2, Color.green));
			returnValue.Add(new ColorInfo(3, Color.blue));
			returnValue.Add(new ColorInfo(4, Color.gray));
			returnValue.Add(new ColorInfo(5, Color.yellow));
			returnValue.Add(new ColorInfo(6, Color.magenta));
			returnValue.Add(new ColorInfo(7, Color.cyan));
			returnValue.Add(new ColorInfo(9, new Color(0.6f,0.4f,0.2f, 1)));
			returnValue.Add(new ColorInfo(10, new Color(0.8f,0.8f,0.1f, 1)));
			returnValue.Add(new ColorInfo(11, Color.white));
			returnValue.Add(new ColorInfo(12, new Color(0.1f,0.1f,0.1f, 1)));
			returnValue.ActiveColorId = 1;
			return returnValue;
		}

		protected void InitTestDrawingDocument(DrawingDocument doc, int width, int height)
		{
			doc.width = width;
			doc.height = height;
			doc.palette = CreateTestPallet();
			doc.InitHistory();
			// The layer container is replaced with an empty one, so the nested layer commands
			// start from no layers.
			doc.layers = new LayerContainer();
		}

		protected override List<OutputCommand> Execute(Model model)
		{
			var doc = new DrawingDocument();
			InitTestDrawingDocument(doc, width, height);
			model.activeDocument = doc;

			var commandList = new List<OutputCommand>();
			// Layers are added in call order: a default layer, then two layers from one loaded
			// texture (the second with an extra rect), then a rasterized text layer and a dynamic
			// one.
			commandList.AddRange(new AddLayerIC().Invoke(model));

			var texture = FileSystem.instance.LoadTextureForCurrentDocument(DocumentFolderType.STREAMING_ASSETS, "hiddenpicturesmodel/initialdocs/doc_1", "findit_austin_004_hole_45");
			commandList.AddRange(new AddLayerIC(texture, new UnityEngine.Rect(0,0,64,64)).Invoke(model));
			commandList.AddRange(new AddLayerIC(texture, new UnityEngine.Rect(64,64,74,74), new UnityEngine.Rect(64,64,32,32)).Invoke(model));

			var defaultFontTex = FontManager.instance.GetDefaultFontTexture(null);
			var defaultFont = FontManager.instance.GetDefaultFont();
			var layerRectA = new Rect(10,150,500,300);
			commandList.AddRange(new AddTextLayerIC(defaultFontTex,new Vector2(0,0), "1 Hello?", defaultFont, 72, Color.blue, layerRectA, true).Invoke(model));

			var layerRectB = new Rect(10,-150,500,300);
			commandList.AddRange(new AddTextLayerIC(defaultFontTex, new Vector2(0,0),"2 World!", defaultFont, 72, Color.red, layerRectB, false).Invoke(model));

			// StartActivityIC runs last, after all the sample layers exist.
			commandList.AddRange(new StartActivityIC().Invoke(model));
			return commandList;
		}

		protected override List<OutputCommand> UnExecute(Model model)
		{
			var commandList = new List<OutputCommand>();
			return commandList;
		}
	}
}
