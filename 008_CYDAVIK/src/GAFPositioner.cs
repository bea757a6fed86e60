/*
 * On Start, sets the sorting order to 10 on each direct child that has a Renderer. Grandchildren
 * and the object itself are left unchanged.
 */
using UnityEngine;

public class GAFPositioner : MonoBehaviour {

    void Start()
    {
        SetGAFLayers();
    }


    void SetGAFLayers()
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<Renderer>() != null)
            {
                child.GetComponent<Renderer>().sortingOrder = 10;
            }
        }
    }
}
