using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A layer was added to a document of the given size; the layer view set shows it.
	/// </summary>
	public class AddLayerOC : OutputCommand
	{
		public AddLayerOC()
		{
		}

		public AddLayerOC(Layer layer, int documentWidth, int documentHeight, int tick = 0) : base(tick)
		{
			this.layer = layer;
			this.documentWidth = documentWidth;
			this.documentHeight = documentHeight;
		}

		public Layer layer { get; set; }

		public int documentWidth { get; set; }

		public int documentHeight { get; set; }
	}
}
