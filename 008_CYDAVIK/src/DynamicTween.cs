/*
 * Uses DOTween to slide this object between a marker object and its own local origin. PopupTweenUp
 * snaps to the marker's world position, then eases local position to zero. PopupTweenDown eases
 * back to the marker's world position.
 */
using UnityEngine;
using DG.Tweening;

public class DynamicTween : MonoBehaviour
{
    [SerializeField] GameObject m_tweenPoint;
    [SerializeField] Ease m_easeType;
    [SerializeField] float m_duration;

    public void PopupTweenUp()
    {
        transform.position = m_tweenPoint.transform.position;
        transform.DOLocalMove(Vector3.zero, m_duration).SetEase(m_easeType);
    }

    public void PopupTweenDown()
    {        
        transform.DOMove(m_tweenPoint.transform.position, m_duration).SetEase(m_easeType);     
    }
}
