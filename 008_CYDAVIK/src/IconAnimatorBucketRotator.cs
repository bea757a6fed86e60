/*
 * Rotates a UI element from -90 to 0 degrees around z over m_animationInterval seconds, then
 * raises RotationFinished. The flag set in RotationIsFinished keeps OnComplete and OnKill from
 * both raising it. StopAnimation kills the tween by id, and that kill also raises the event if the
 * rotation had not finished.
 */
using DG.Tweening;
using UnityEngine;

public class IconAnimatorBucketRotator : MonoBehaviour
{
    [SerializeField]
    private float m_animationInterval;
    private RectTransform m_iconFillBacket;

    private Tweener m_animationTween;
    private string m_animationTweenID = "rotate_Bucket";
    private bool m_animationStopped;

    public delegate void RotationFinishedAction();
    public event RotationFinishedAction RotationFinished;

    void Awake()
    {
        m_iconFillBacket = gameObject.GetComponent<RectTransform>();
    }

    public void RotateBucket()
    {
        m_animationStopped = false;
		// Snaps to -90 degrees first, so each run covers the same quarter turn.
		m_iconFillBacket.transform.eulerAngles = new Vector3(0,0,-90);  
		m_animationTween = m_iconFillBacket.transform.DORotate(Vector3.zero, m_animationInterval).OnKill(() =>
        {
			// Completion also kills the tween; this check stops a second event from the kill
			// callback.
			if(!m_animationStopped)
            {
                RotationIsFinished();
            }
        }).OnComplete(() =>
        {
			if(!m_animationStopped)
            {
                RotationIsFinished();
            }
        });

        m_animationTween.SetId(m_animationTweenID);
    }

    public void StopAnimation()
    {
        DOTween.Kill(m_animationTweenID);
    }

    private void RotationIsFinished()
    {
        m_animationStopped = true;
        if(RotationFinished != null)
        {
            RotationFinished();
        }
    }
}
