/*
 * Output command that carries the id of the layer to select, with an optional tick for the base
 * command.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class SelectLayerOC : OutputCommand
	{
		public SelectLayerOC()
		{
		}

		public SelectLayerOC(int layerId, int tick = 0) : base(tick)
		{
			this.layerId = layerId;
		}

		public int layerId { get; set; }
	}
}
