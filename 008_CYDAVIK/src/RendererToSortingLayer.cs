/*
 * In Awake, in both edit and play mode, gives the Renderer on each listed object the configured
 * sorting layer name and order. Objects without a Renderer are skipped.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RendererToSortingLayer : MonoBehaviour
{
    [SerializeField] GameObject[] _objectsToSort;
    [SerializeField] int _orderInLayer = 0;
    [SerializeField] string _sortingLayer = "Default";

	void Awake ()
    {
        foreach (GameObject go in _objectsToSort)
        {
            Renderer r = go.GetComponent<Renderer>();

            if (r != null)
            {
                r.sortingLayerName = _sortingLayer;
                r.sortingOrder = _orderInLayer;
            }
        }
           
    }
}
