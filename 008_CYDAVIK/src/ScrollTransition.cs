using UnityEngine;
using UnityEngine.UI;
///<summary>
/// This class controls hiding/revealing the tray by scrolling the scroll view 
///</summary>
public class ScrollTransition : MonoBehaviour
{

    public ScrollRect m_scrollView;
    private Scrollbar m_scrollBar;
    private Animator m_anim;
    private bool m_trayHide;

    void Start()
    {
        m_anim = GetComponent<Animator>();
        if(m_scrollView != null && m_anim != null){
            
            // The scrollbar is only picked up for a vertical-only scroll view; otherwise it stays
            // null and the listener line below throws.
            if(m_scrollView.vertical && !m_scrollView.horizontal){
                m_scrollBar = m_scrollView.verticalScrollbar;
            }

            // using lambda to ignore the float param
            m_scrollBar.onValueChanged.AddListener((a) => {
                AnimateTray();         
            });
        }
    }

    public void AnimateTray()
    {
        //set animator triggers based on scrollbar values
        if(m_scrollBar.value < 1f && !m_trayHide){
            // The trigger fires once per change of state, not on every scroll event, because
            // m_trayHide gates each branch.
            m_anim.SetTrigger("ScrollUp");
            m_trayHide = true;
        }else if(m_scrollBar.value == 1 && m_trayHide){
            m_anim.SetTrigger("ScrollDown");
            m_trayHide = false;
        }
     }
}
