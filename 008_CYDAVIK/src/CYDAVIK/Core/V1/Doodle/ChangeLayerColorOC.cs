/*
 * Carries a layer id and a color to the view, where Execute finds that layer's view in the shared
 * LayerViewSet and applies the color; the tick is handed to the OutputCommand base.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class ChangeLayerColorOC : OutputCommand
    {
        public ChangeLayerColorOC()
        {
        }

        public ChangeLayerColorOC(int layerId, Color color, int tick = 0)
            : base(tick)
        {
			this.color = color;
			this.layerId = layerId;
        }

		public int layerId
		{
			get;
			set;
		}

		public Color color
		{
			get;
			set;
		}

        public override string ToString()
        {
            return string.Format("{0}:{1},{2}", this.GetType().Name, layerId, color);
        }

		protected override float Execute(View view)
		{
			var layerView = LayerViewSet.instance.GetLayerViewById(layerId);
			layerView.SetColor(color);
			return 0;
		}
    }
}
