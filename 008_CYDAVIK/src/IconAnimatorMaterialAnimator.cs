/*
 * Fills an Image by tweening its fillAmount from m_thresholdStartValue (0 unless set) to 1 over
 * m_animationInterval seconds, then raises AnimationFinished. The tween id includes the Image's
 * hash code, so StopAnimation kills only this component's tween. That kill also raises the event
 * if the fill had not completed. A flag ensures OnComplete and OnKill raise it only once per run.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class IconAnimatorMaterialAnimator : MonoBehaviour
{
    private const float THRESHOLD_FINAL_VALUE_DEFAULT = 1.0f;
    private const string TWEEN_ID_PREFIX = "fill_Image_";

    [SerializeField]
    private float m_animationInterval = 3f;

    private Image m_maskedImage;

    private float m_thresholdStartValue;
    private float m_thresholdFinalValue = THRESHOLD_FINAL_VALUE_DEFAULT;

    private Tweener m_animationTween;
    private string m_animationTweenID;
    private bool m_animationStopped;

    public delegate void IconAnimationFinishedAction();
    public event IconAnimationFinishedAction AnimationFinished;

    void Awake()
    {
        m_maskedImage = gameObject.GetComponent<Image>();
        // The hash makes the id per instance, so several animators do not stop each other.
        m_animationTweenID = TWEEN_ID_PREFIX + m_maskedImage.GetHashCode().ToString();
    }

    public void SetColor(Color color)
    {
        m_maskedImage.color = color;
    }

    public void AnimatetCanvasRenderer()
    {
        m_animationStopped = false;
        // The local threshold is what the tween drives, and OnUpdate copies it into fillAmount. It
        // starts from m_thresholdStartValue on every call.
        float threshold = m_thresholdStartValue;
        m_animationTween = DOTween.To(() => threshold, x => threshold = x, m_thresholdFinalValue, m_animationInterval).OnUpdate(() =>
        {
            m_maskedImage.fillAmount = threshold;
        }).OnKill(() =>
        {
            // Runs on StopAnimation and after completion. m_animationStopped keeps the event to
            // one call per run.
            if(!m_animationStopped)
            {
                AnimationIsFinished();
            }
        }).OnComplete(() =>
        {
            if(!m_animationStopped)
            {
                AnimationIsFinished();
            }
        });

        m_animationTween.SetId(m_animationTweenID);
    }

    public void StopAnimation()
    {
        DOTween.Kill(m_animationTweenID);
    }

    private void AnimationIsFinished()
    {
        m_animationStopped = true;
        if(AnimationFinished != null)
        {
            AnimationFinished();
        }
    }
}
