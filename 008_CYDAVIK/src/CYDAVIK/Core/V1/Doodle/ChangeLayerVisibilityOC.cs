/*
 * Applies a layer's visibility in the view by activating or deactivating the GameObject of the
 * layer view found by id in LayerViewSet.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
    public class ChangeLayerVisibilityOC : OutputCommand
    {
        public ChangeLayerVisibilityOC()
        {
        }

        public ChangeLayerVisibilityOC(int layerId, bool visibility, int tick = 0)
            : base(tick)
        {
			this.visibility = visibility;
			this.layerId = layerId;
        }

		public int layerId
		{
			get;
			set;
		}

		public bool visibility
		{
			get;
			set;
		}

        public override string ToString()
        {
            return string.Format("{0}:{1}", this.GetType().Name, layerId);
        }

		protected override float Execute(View view)
		{
			var layerView = LayerViewSet.instance.GetLayerViewById(layerId);
			layerView.gameObject.name = layerView.gameObject.name;
			// An inactive GameObject is not rendered, so false hides the layer and true shows it
			// again.
			layerView.gameObject.SetActive(visibility);
			return 0;
		}
    }
}
