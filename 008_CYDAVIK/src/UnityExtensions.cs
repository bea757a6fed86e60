using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Collection of Unity Extensions Methods for making working with unity objects easier/ faster.  
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// Each flag resets only its own property, so a caller can keep a scale or rotation while
    /// snapping the rest back to the parent's defaults.
    /// </summary>
    public static void ResetLocalTransform(this Transform transform, bool scale = true, bool position = true, bool rotation = true)
    {
        if (scale)
        {
            transform.localScale = Vector3.one;
        }
        if (position)
        {
            transform.localPosition = Vector3.zero;
        }
        if (rotation)
        {
            transform.localRotation = Quaternion.identity;
        }
    }
    
    /// <summary>
    /// Copies size and pivot from another rectTransform.
    /// OffsetAdjust should only be true when you want to use the offsets after the size has been changed. Otherwise the size and offset should be identical
    /// </summary>
    /// <param name="transform"> Tranform to set new size and pivot to. </param>
    /// <param name="objectToCopy"> Transform to copy from. </param>
    /// <param name="offsetAdjust"> True if you wan to copy the offset to resize an image.</param>
    public static void CopySizePivot(this RectTransform transform, RectTransform objectToCopy, bool offsetAdjust = false) {
        transform.pivot = new Vector2(objectToCopy.pivot.x, objectToCopy.pivot.y);
        // The copied size comes from rect, not sizeDelta, so it equals the visible size only when
        // this transform's anchors meet at one point; with stretched anchors sizeDelta is added to
        // the anchor span.
        transform.sizeDelta = new Vector2(objectToCopy.rect.width, objectToCopy.rect.height);
        // Setting the offsets changes sizeDelta again, so the size written just above is replaced
        // by the copied offsets.
        if (offsetAdjust) {
            transform.offsetMin = new Vector2(objectToCopy.offsetMin.x, objectToCopy.offsetMin.y);
            transform.offsetMax = new Vector2(objectToCopy.offsetMax.x, objectToCopy.offsetMax.y);
        }
    }
    
        
    /// <summary>
    /// Copies the position from another rectTransform.
    /// </summary>
    /// <param name="transform"> Tranform to set new position to. </param>
    /// <param name="objectToCopy"> Transform to copy from. </param>
    public static void CopyPosition(this RectTransform transform, RectTransform objectToCopy) {
        // Only anchoredPosition is copied, so both transforms must share anchors and a parent for
        // them to line up on screen.
        transform.anchoredPosition = new Vector2(objectToCopy.anchoredPosition.x, objectToCopy.anchoredPosition.y);
    }
}

public class UGUIExtensions : MonoBehaviour { }
