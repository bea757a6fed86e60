using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Undoable: adds a layer to the drawing document and selects it. Without a texture the layer
	/// is a transparent one of the document size; without an id it gets the next free one. Its
	/// place is customLayerRect when set, else the rect given, else the texture at (0, 0).
	/// </summary>
	public class AddLayerIC : InputCommand
	{
		public AddLayerIC()
		{
			layerId = -1;
		}

		public AddLayerIC(Texture2D texture) : this()
		{
			this.texture = texture;
		}

		public AddLayerIC(Texture2D texture, Rect rect) : this(texture)
		{
			this.rect = rect;
		}

		public AddLayerIC(Texture2D texture, Rect rect, Rect textureRect) : this(texture, rect)
		{
			this.textureRect = textureRect;
		}

		public AddLayerIC(Texture2D texture, bool isHided, int layerId = -1) : this(texture)
		{
			this.isHided = isHided;
			this.layerId = layerId;
		}

		public Texture2D texture { get; set; }

		public Rect rect { get; set; }

		public Rect textureRect { get; set; }

		public Rect customLayerRect { get; set; }

		public bool isHided { get; set; }

		public int layerId { get; set; }

		public int oldSelectedLayerId { get; set; }

		public override string ToString()
		{
			return string.Format("{0}:{1}", GetType().Name, layerId);
		}

		protected override List<OutputCommand> Execute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			if (doc.layers == null)
			{
				doc.layers = new LayerContainer();
			}
			var tex = texture != null ? texture : Layer.CreateMonoColorTexture(doc.width, doc.height, new Color(0.5f, 0.5f, 0.5f, 0f));
			var place = customLayerRect != default(Rect) ? customLayerRect : rect != default(Rect) ? rect : new Rect(0, 0, tex.width, tex.height);
			var layer = Layer.CreateLayer(place, tex, Color.white, isHided);
			if (layerId < 0)
			{
				layerId = Mathf.Max(doc.layers.GetMaxId() + 1, 1);
			}
			layer.id = layerId;
			layer.textureRect = textureRect;
			layer.name = "layer_" + layerId;
			oldSelectedLayerId = doc.selectedLayerId;
			doc.layers.Add((SerializableObject)layer);
			doc.selectedLayerId = layer.id;
			return new List<OutputCommand> { new AddLayerOC(layer, doc.width, doc.height), new SelectLayerOC(layer.id) };
		}

		protected override List<OutputCommand> UnExecute(Model modelBase)
		{
			var doc = (modelBase as DrawingModel).GetDrawingDocument();
			doc.layers.DeleteChildById(layerId);
			doc.selectedLayerId = oldSelectedLayerId;
			return new List<OutputCommand> { new DeleteLayerOC(layerId), new SelectLayerOC(oldSelectedLayerId) };
		}
	}
}
