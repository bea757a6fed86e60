/*
 * Adds a text layer to the active drawing document as an undoable command. When rasterize is set,
 * Execute draws the text straight into a plain layer texture; otherwise it builds a text layer
 * from the text settings. Either way it inserts the layer, selects it and emits output commands
 * for the view. UnExecute deletes the layer by the id Execute stored and reselects the layer that
 * was active before.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class AddTextLayerIC : InputCommand
	{
		public	AddTextLayerIC()
		{
			// -1 marks that no previous selection was recorded, and UnExecute checks for it before
			// restoring one.
			oldActiveLayerId = -1;
		}

		public	AddTextLayerIC(Texture2D fontTexture, Vector2 textOffset, string text, Font ttfFont, int fontSize, Color color, Rect layerRect, bool rasterize)
		{
			this.fontTexture= fontTexture;
			this.textOffset = textOffset;
			this.text = text;		
			this.ttfFont = ttfFont;
			this.fontSize = fontSize;
			this.color = color;
			this.layerRect = layerRect;
			this.rasterize = rasterize;
			oldActiveLayerId = -1;
		}

		Texture2D fontTexture
		{
			get;
			set;
		}

		Color color
		{
			get;
			set;
		}

		public int newLayerId
		{
			get;
			set;
		}

		public int oldActiveLayerId
		{
			get;
			set;
		}

		public int fontSize
		{
			get;
			set;
		}

		public Rect layerRect
		{
			get;
			set;
		}

		public bool rasterize{
			get;
			set;
		}

		public string text
		{
			get;
			set;
		}

		public Vector2 textOffset
		{
			get;
			set;
		}

		private Font ttfFont;


		public override string ToString()
		{
			return string.Format("{0}:{1}", this.GetType().Name, newLayerId);
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var commandList = new List<OutputCommand>();
			var model = modelBase as DrawingModel;
			var doc = model.GetDrawingDocument();

			if (doc.layers == null)
			{
				doc.layers = new LayerContainer();
			}

			// The previous selection is recorded only when the document has layers and a selection
			// id of zero or above, so undo reselects it only then.
			if (doc.layers.count > 0 && doc.selectedLayerId >= 0)
			{
				oldActiveLayerId = doc.GetActiveLayer().id;
			}

			Layer textLayer;
			if(rasterize)
			{
				textLayer = CreateRasterizedLayer(commandList, doc, layerRect);
			}
			else
			{
				textLayer = CreateTextLayer(commandList, doc, layerRect);
			}
			
			newLayerId = textLayer.id;

			// Insertion uses the selection id before the next line changes it, so the new layer is
			// placed relative to the layer that was active.
			doc.layers.InsertLayerAboveLayer(textLayer, doc.selectedLayerId);
			doc.selectedLayerId = textLayer.id;

			// For example, a rasterized layer with id 7 is named txt_rast_7, and the label sent
			// below becomes 7:txt_rast_7.
			textLayer.name = "txt_" + (rasterize ? "rast" : "dynm") + "_" + textLayer.id;

			// The view gets three commands in order: create the layer at the rect's size (the int
			// casts truncate fractions), mark it as a text layer, then select it.
			commandList.Add(new AddLayerOC(textLayer, (int)layerRect.width, (int)layerRect.height));
			commandList.Add(new AddTextLayerOC(newLayerId, string.Concat(newLayerId, ":", textLayer.name), rasterize));
			commandList.Add(new SelectLayerOC(textLayer.id));

			return commandList;
		}

		Layer CreateTextLayer(List<OutputCommand> commandList, DrawingDocument doc, Rect rect)
		{
			var layer = TextLayer.CreateTextLayer(layerRect, fontTexture, text, ttfFont, fontSize, color, layerRect.position, textOffset);

			// Text is drawn at textOffset, and the returned texture replaces the layer's.
			layer.texture = TextureHelper.DrawText(layer.texture, text, (int)textOffset.x, (int)textOffset.y, ttfFont,fontTexture, fontSize, color);

			layer.texture.name = "layer_text_" + layer.id;

			return layer;
		}

		Layer CreateRasterizedLayer(List<OutputCommand> commandList, DrawingDocument doc, Rect rect)
		{
			// The layer starts with a fill whose alpha is 0, and the text is drawn at the layer
			// rect's position, not at textOffset.
			var layer = Layer.CreateLayer(layerRect, null , new Color(0.5f, 0.5f,  0.5f,0 ), false);

			layer.texture = TextureHelper.DrawText(layer.texture, text, (int)layerRect.position.x,(int)layerRect.position.y ,ttfFont, fontTexture, fontSize, color);
			return layer;
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			var model = modelBase as DrawingModel;
			var doc = model.GetDrawingDocument();
			// With one layer or none, undo returns no commands and removes nothing.
			if(doc.layers.count <= 1)
			{
				return new List<OutputCommand>(); // drawing document cannot be empty
			}

			doc.layers.DeleteChildById(newLayerId);

			if (oldActiveLayerId > -1)
			{
				doc.selectedLayerId = oldActiveLayerId;
			}

			var commandList = new List<OutputCommand>();
			commandList.Add(new DeleteLayerOC(newLayerId));

			if(oldActiveLayerId > -1)
			{
				commandList.Add(new SelectLayerOC(oldActiveLayerId));
			}
			
			return commandList;
		}
	}
}
