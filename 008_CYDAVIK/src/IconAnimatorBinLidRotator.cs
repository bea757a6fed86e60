/*
 * Shakes a UI element's z rotation for m_animationInterval seconds and raises RotationFinished
 * once it ends. DOTween.Shake varies a Vector3, and only its x component is copied into the z
 * Euler angle on each update. Completion and kill both reach RotationIsFinished, and
 * m_animationStopped lets only the first one raise the event. StopAnimation kills by tween id,
 * which also raises RotationFinished.
 */
using DG.Tweening;
using UnityEngine;

public class IconAnimatorBinLidRotator : MonoBehaviour
{
    private const int VIBRATO_DEFAULT = 100;
    private const float ROTATE_STRENGTH_DEFAULT = 100f;

    [SerializeField]
    private float m_rotationStrength = ROTATE_STRENGTH_DEFAULT;

    [SerializeField]
    private int m_vibrato = VIBRATO_DEFAULT;

    [SerializeField]
    private float m_animationInterval;
	private RectTransform m_binLid;

    private Tweener m_animationTween;
    private string m_animationTweenID = "rotate_Lid";
    private bool m_animationStopped;

    public delegate void RotationFinishedAction();
    public event RotationFinishedAction RotationFinished;

    void Start()
    {
        m_binLid = gameObject.GetComponent<RectTransform>();
        // Resets the rotation so every shake starts from zero.
        m_binLid.transform.eulerAngles = Vector3.zero;
    }

    public void RotateBinLid()
    {
        m_animationStopped = false;
        Vector3 originalRotation = m_binLid.transform.eulerAngles;
        Vector3 rotation = originalRotation;
        // Randomness 0 and no fade-out keep the shake strength the same for the whole duration.
        m_animationTween = DOTween.Shake(() => rotation, x => rotation = x, m_animationInterval, m_rotationStrength, m_vibrato, 0f, false).OnUpdate(() =>
        {
			m_binLid.transform.eulerAngles = new Vector3(0,0, rotation.x);
        }).OnKill(() =>
        {
            // A completed tween is also killed, so both callbacks can fire. The flag lets only the
            // first raise the event.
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
