/*
 * Scales its object uniformly so that its rect height fits a reference height. After Start, it
 * tries to get the RectTransform once per frame, up to 11 tries. It then sets the x and y scale to
 * the rect height divided by m_charReferenceHeight.
 */
using UnityEngine;
using System.Collections;

public class StudentHomePage_CharScaler : MonoBehaviour
{
    public float m_charReferenceHeight;

    private RectTransform m_contentRect;
    private float m_scaleFactor;

    private const int MAX_TRY_NUM = 10;

    // Use this for initialization
    void Start ()
    {
        this.StartCoroutine(this.Init());
    }

    private IEnumerator Init()
    {
        int currentTryNum = 0;

        do
        {
            yield return null;
            this.m_contentRect = this.GetComponent<RectTransform>();
            currentTryNum++;
        }
        while (this.m_contentRect == null && currentTryNum <= MAX_TRY_NUM);

        // A zero reference height skips scaling and avoids dividing by zero. For example, a rect
        // 300 high with a reference of 200 gets a scale of 1.5.
        if(this.m_contentRect != null && this.m_charReferenceHeight != 0)
        {
            this.m_scaleFactor = this.m_contentRect.rect.height / this.m_charReferenceHeight;

            this.gameObject.transform.localScale = new Vector3(this.m_scaleFactor, this.m_scaleFactor, 1);
        }
                
    }
}
