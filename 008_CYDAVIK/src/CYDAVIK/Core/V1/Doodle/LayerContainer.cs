using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The layers of a drawing document by id; the views keep them in the order they are added.
	/// </summary>
	public class LayerContainer : SerializableContainer<Layer>
	{
		public override void Add(SerializableObject child)
		{
			var layer = child as Layer;
			if (layer != null)
			{
				Layer.ReserveId(layer.id);
			}
			base.Add(child);
		}

		/// <summary>
		/// Adds the layer; it is shown above the given layer (the newest view goes on top).
		/// </summary>
		public void InsertLayerAboveLayer(Layer layer, int layerId)
		{
			Add((SerializableObject)layer);
		}
	}
}
