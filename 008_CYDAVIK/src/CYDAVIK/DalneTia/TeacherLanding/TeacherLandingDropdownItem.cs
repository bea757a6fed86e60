/*
 * Holds the ClassroomInfo that a dropdown toggle represents.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.TeacherLanding
{
    public class TeacherLandingDropdownItem : MonoBehaviour
    {
        public ClassroomInfo m_itemInfo;
    }
}
