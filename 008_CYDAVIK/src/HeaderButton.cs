using UnityEngine;
using UnityEngine.UI;

///<summary> 
/// This class handles the header button sizing via animator trigger on value changed
///</summary>
public class HeaderButton : MonoBehaviour
{
    private Toggle m_toggle;
    private Animator m_anim;

    void Start()
    {
        m_toggle = GetComponent<Toggle>();
        m_anim = GetComponent<Animator>();
        // Plays the scale-up at start for a toggle that begins on, since OnValueChanged is not
        // raised for the initial state.
        if(m_toggle != null && m_anim != null && m_toggle.isOn){
            m_anim.SetTrigger("ScaleUp");
        }
    }

    /// <summary>
    /// Assumes Start found an Animator; without one this throws on the first toggle change.
    /// </summary>
    public void OnValueChanged(bool toggleState)
    {
        if(toggleState){
            m_anim.SetTrigger("ScaleUp");
        }else{
            m_anim.SetTrigger("ScaleDown");
        }
    }
}
