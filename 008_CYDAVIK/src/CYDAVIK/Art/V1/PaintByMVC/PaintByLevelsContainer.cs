using CYDAVIK.Core.V1.Doodle;
using System.Xml.Serialization;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Art.V1.PaintByMVC
{
	/// <summary>
	/// Serializable list of per-level info.
	/// </summary>
	public class PaintByLevelsContainer : SerializableContainer<PaintByLevelInfo>
	{
	}
	//PaintByLevelInfo is the container for each individual levels information
	//This contains:
	// - Layer info for the main layers that make up the whole image
	// - Layer info for the Background and the Outline
	// - Any other info for the level that is needed to process
	public class PaintByLevelInfo : SerializableObject
	{
		public PaintByLevelInfo() : base()
		{
			layersInfo = new List<LayerInfo>();
		}

		/// <summary>
		/// Indexed by layer id; each entry is the palette id of that layer's correct colour.
		/// </summary>
		public List<int> colorIndexesForLayer { get; set; }

		public LayerContainer layers { get; set; }
		public ColorInfoContainer palette { get; set; }
		public bool allowIncorrect { get; set; }

		public LayerInfo backgroundImage { get; set; }
		public LayerInfo outlineImage { get; set; }
		public List<LayerInfo> layersInfo { get; set; }

		public bool AreAllPartsPaintedCorrectly(LayerContainer layers)
		{
			// The two highest ids are skipped and never need a correct colour; with ids 0 to 9,
			// only 0 to 7 are checked.
			int maxId = layers.GetMaxId();

			foreach (SerializableObject layerObj in layers.children.Values)
			{
				// Throws if a child is not a Layer.
				Layer layer = layerObj as Layer;
				if (layer.id == maxId || layer.id == maxId - 1)
				{
					continue;
				}

				if (!layer.isPaintedCorrectly)
				{
					return false;
				}
			}

			return true;
		}

        public Color GetLayerCorrectColor(int targetLayerId)
        {
			// Out-of-range ids log an error and fall back to white instead of throwing.
			if (targetLayerId < 0 || targetLayerId >= colorIndexesForLayer.Count)
			{
				Debug.LogError("Layer with id = " + targetLayerId + " has no index in palette");
				return Color.white;
			}

            int correctPaletteIndex = colorIndexesForLayer[targetLayerId];

			return palette.GetById(correctPaletteIndex).color;
        }
	}

	/// <summary>
	/// A texture for one layer, with an offset when it is cropped from the full picture.
	/// </summary>
	public class LayerInfo
	{
		const float WIDTH_OFFSET_X = 1;
		const float HEIGHT_OFFSET_Y = 1;

		public Texture2D texture;
		public Vector2 offset;

		public bool cropped;

		public LayerInfo(Texture2D texture, Vector2 offset)
		{
			this.texture = texture;
			this.offset = offset;
			this.cropped = true;
		}

		public LayerInfo(Texture2D texture)
		{
			this.texture = texture;
			this.cropped = false;
		}

		//Get the information about how to construct a single layer
		public AddLayerIC CreateCroppedLayer(int index)
		{
			AddLayerIC instruction = new AddLayerIC(texture, false, index);
			// The rect is one pixel wider and taller than the texture; a 50x30 texture at (10, 20)
			// gets the rect (10, 20, 51, 31).
			instruction.customLayerRect = new Rect(offset.x, offset.y, texture.width + WIDTH_OFFSET_X, texture.height + HEIGHT_OFFSET_Y);

			return instruction;
		}
	}
}
