using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets this element's preferred height to the space left in the scroll view after the parent's
/// content height.
/// </summary>
public class LayoutElementHeightFitter : MonoBehaviour
{
    public RectTransform scrollViewGameObject;

    private float m_heightScrollView;
    private float m_heightContent;
    private float m_newHeight;

    private RectTransform m_contentGameObject;


    private void Start()
    {
        if( scrollViewGameObject == null )
        {
            Debug.LogError( "Parent Object is null" );
        }

        // Delayed by 0.1 seconds, so the layout has settled before the heights are read.
        Invoke( "FixHeight", 0.1f);
    }


    public void FixHeight()
    {
        LayoutElement currentLayoutElement = GetComponent<LayoutElement> ();          //The layout element on the object the script is attached to...
        m_contentGameObject = transform.parent.gameObject.GetComponent<RectTransform>();         // The parent rect transform of the script...

        m_heightScrollView = scrollViewGameObject.rect.height;     // The height of the grandma Scroll View Rect Transform
        m_heightContent = m_contentGameObject.rect.height;              // the height of the parent rect transform

        // For example, a 800-point scroll view with 650 points of content gives a 150-point
        // preferred height; it can be negative.
        m_newHeight = m_heightScrollView - m_heightContent; // The Differnce between the worldspace parent and the content
        currentLayoutElement.preferredHeight = m_newHeight;
    }
}
