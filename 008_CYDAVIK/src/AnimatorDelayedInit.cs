/*
 * On Awake, finds the Animator on this object and, only if one exists, fires the serialized
 * trigger once after m_delay seconds via Invoke.
 */
using UnityEngine;

public class AnimatorDelayedInit : MonoBehaviour
{
    [SerializeField] string m_animationTrigger;
    [SerializeField] float m_delay;

    private Animator m_anim;

    private void Awake()
    {
        m_anim = GetComponent<Animator>();

        if (m_anim != null)
        {
            Invoke("Init", m_delay);
        }
    }

    private void Init()
    {
        m_anim.SetTrigger(m_animationTrigger);
    }
}
