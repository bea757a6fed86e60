/*
 * On start, sizes this RectTransform to its grandparent's rect and moves it to that position.
 */
using UnityEngine;

public class ModalBlockerScaler : MonoBehaviour
{
    void Start()
    {
        // The grandparent, not the parent, is the size reference.
        var parentRect = transform.parent.parent;
		
        RectTransform myRect = parentRect.GetComponent<RectTransform>();
        RectTransform thisRect = GetComponent<RectTransform>();

        var scaleTo = myRect.rect;

        thisRect.sizeDelta = new Vector2(scaleTo.width, scaleTo.height);
        thisRect.position = myRect.position;
    }
}
