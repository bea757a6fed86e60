/*
 * Output command carrying the layer container and the id of the selected layer; the optional tick
 * goes to the OutputCommand base constructor.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class UpdateLayersListOC : OutputCommand
	{
		public UpdateLayersListOC()
		{
		}

		public UpdateLayersListOC(int selectedLayerId, LayerContainer layers, int tick = 0) : base(tick)
		{
			this.selectedLayerId = selectedLayerId;
			this.layers = layers;
		}

		public int selectedLayerId { get; set; }

		public LayerContainer layers { get; set; }
	}
}
