/*
 * MovePencil plays one out-and-back DOTween move by m_offset, each leg taking half of
 * m_animationInterval. StopAnimation kills that move and puts the icon back.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves the pencil icon of a drawing-mode button a short way and back, as a hint.
/// </summary>
public class IconAnimatorPencilMover : MonoBehaviour
{
    [SerializeField]
    private float m_animationInterval = 0.5f;

    [SerializeField]
    private Vector3 m_offset = new Vector3(10f, 10f, 0f);

    private Vector3 m_startPosition;
    private bool m_hasStartPosition;
    /// <summary>
    /// The instance id is added to this string, so each pencil kills only its own tweens.
    /// </summary>
    private string m_animationTweenID = "move_Pencil";

    public void MovePencil()
    {
        if (!m_hasStartPosition)
        {
            // Captured only on the first call, so a restart during a move still returns to the
            // real rest position.
            m_startPosition = transform.localPosition;
            m_hasStartPosition = true;
        }
        DOTween.Kill(m_animationTweenID + GetInstanceID());
        // Killing and then resetting lets a repeated call restart cleanly from rest.
        transform.localPosition = m_startPosition;
        transform.DOLocalMove(m_startPosition + m_offset, m_animationInterval / 2f).SetId(m_animationTweenID + GetInstanceID())
            .OnComplete(() => transform.DOLocalMove(m_startPosition, m_animationInterval / 2f).SetId(m_animationTweenID + GetInstanceID()));
    }

    public void StopAnimation()
    {
        DOTween.Kill(m_animationTweenID + GetInstanceID());
        if (m_hasStartPosition)
        {
            transform.localPosition = m_startPosition;
        }
    }
}
