/*
 * Two static helpers apply a setting to an object and, by recursion, to every descendant. One
 * assigns the GameObject layer; the other gives each Renderer the same sorting layer name and
 * order.
 */
using UnityEngine;

namespace CYDAVIK.UI.V1
{
	public class Sorting : MonoBehaviour 
	{
		public static void SetLayerForObjectAndChildren( GameObject go, int layer )
		{
			if( go != null )
			{
				go.layer = layer;

				foreach( Transform child in go.transform )
				{
					if( null == child )
						continue;

					SetLayerForObjectAndChildren( child.gameObject, layer );
				}
			}
		}

		/// <summary>
		/// Every Renderer in the hierarchy gets the same depth, so this call orders none of them
		/// above another.
		/// </summary>
		public static void SetMeshRendererLayer(GameObject go, string layername, int depth)
		{
			var renderer = go.GetComponent<Renderer>();
			if (renderer != null)
			{
				renderer.sortingLayerName = layername;
				renderer.sortingOrder = depth;
			}

			if (go.transform.childCount > 0)
			{
				for (int i = 0 ; i < go.transform.childCount; i ++ )
				{
					var childObj = go.transform.GetChild(i).gameObject;

					if (childObj != null)
					{
						SetMeshRendererLayer(childObj, layername, depth);
					}
				}
			}
		}
	}
}
