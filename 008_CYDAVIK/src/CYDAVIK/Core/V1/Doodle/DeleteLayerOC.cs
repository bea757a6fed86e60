/*
 * Output command naming by id the layer whose view LayerViewSet destroys.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class DeleteLayerOC : OutputCommand
	{
		public DeleteLayerOC()
		{
		}

		public DeleteLayerOC(int layerId, int tick = 0) : base(tick)
		{
			this.layerId = layerId;
		}

		public int layerId { get; set; }
	}
}
