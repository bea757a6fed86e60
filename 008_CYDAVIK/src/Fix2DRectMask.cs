/*
 * Turns on the global UNITY_UI_CLIP_RECT shader keyword at start, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Fix2DRectMask : MonoBehaviour
{
    void Start()
    {
        Shader.EnableKeyword("UNITY_UI_CLIP_RECT");
        Debug.Log("Clip_Rect_Happened");
    }
}
