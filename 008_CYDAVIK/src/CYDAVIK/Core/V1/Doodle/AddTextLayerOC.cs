using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A text layer was added; rasterized text is pixels already, live text can still be edited.
	/// </summary>
	public class AddTextLayerOC : OutputCommand
	{
		public AddTextLayerOC()
		{
		}

		public AddTextLayerOC(int layerId, string layerName, bool rasterized, int tick = 0) : base(tick)
		{
			this.layerId = layerId;
			this.layerName = layerName;
			this.rasterized = rasterized;
		}

		public int layerId { get; set; }

		public string layerName { get; set; }

		public bool rasterized { get; set; }
	}
}
