using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The layers of a drawing document by id; the views keep them in the order they are added.
	/// Ids of added layers are reserved, so layers made later never reuse them.
	/// </summary>
	public class LayerContainer : SerializableContainer<Layer>
	{
		public new void Add(Layer layer)
		{
			Layer.ReserveId(layer.id);
			base.Add(layer);
		}

		public override void Add(SerializableObject child)
		{
			var layer = child as Layer;
			if (layer != null)
			{
				Add(layer);
				return;
			}
			base.Add(child);
		}

		/// <summary>
		/// Adds the layer; it is shown above the given layer (the newest view goes on top).
		/// </summary>
		public void InsertLayerAboveLayer(Layer layer, int layerId)
		{
			Add(layer);
		}
	}
}
