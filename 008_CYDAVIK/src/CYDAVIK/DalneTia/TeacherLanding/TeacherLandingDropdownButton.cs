/*
 * Drives a collapsible class-selection dropdown on the teacher landing screen. Each dropdown
 * toggle is passed to InitDropdownItem, which joins it to one ToggleGroup and wires its change
 * listener; the first call also sets up the built-in all-users toggle with id "0" as the current
 * choice. When a toggle turns on, the toggle texts are recolored, the chosen ClassroomInfo becomes
 * the label and stored selection, the dropdown animates, and the page rebuilds its student list
 * for that id. Clicking the button itself flips the animation and sends an analytics event.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using TMPro;

namespace CYDAVIK.DalneTia.TeacherLanding
{
    [ButtonHandlerClass("TeacherLandingDropdownButton")]
    public class TeacherLandingDropdownButton : ButtonHandler   
    {
        /// <summary>
        /// Animator state names played by PlayAnimation; the Animator on this object must contain
        /// states with exactly these names.
        /// </summary>
        const string DROPDOWN_DOWN_STATE_NAME = "Dropdown_Down";
        const string DROPDOWN_UP_STATE_NAME = "Dropdown_Up";

        [SerializeField] TextMeshProUGUI m_text;
        [SerializeField] GameObject m_toggleContainer;
        [SerializeField] ToggleGroup m_toggleGroup;
        [SerializeField] Toggle m_allUsersToggle;
        [SerializeField] Color m_defaultFontColor;
        [SerializeField] Color m_selectedFontColor;

        ClassroomInfo m_classroomInfo;

        /// <summary>
        /// Chooses the next state to play: false plays the down state, true the up state, and it
        /// flips after every play, so the first play is Dropdown_Down.
        /// </summary>
        bool m_isCollapsed;
        /// <summary>
        /// Makes the all-users setup run once, so later InitDropdownItem calls don't add a second
        /// listener or component to that toggle.
        /// </summary>
        bool isAllUsersSet = false;

        public void InitDropdownItem(Toggle p_toggle)
        {
            p_toggle.group = m_toggleGroup;
            p_toggle.onValueChanged.AddListener(GroupOnValueChanged);

            // The all-users toggle is configured on the first item handed in; its id "0" is the
            // value ChangeGroup treats as showing every student.
            if (!isAllUsersSet)
            {
                m_allUsersToggle.group = m_toggleGroup;
                m_allUsersToggle.onValueChanged.AddListener(GroupOnValueChanged);
                m_allUsersToggle.gameObject.AddComponent<TeacherLandingDropdownItem>();
                TeacherLandingDropdownItem component = m_allUsersToggle.GetComponent<TeacherLandingDropdownItem>();
                ClassroomInfo allUsersInfo = new ClassroomInfo
                {
                    name = "All Users",
                    id = "0"
                };
                component.m_itemInfo = allUsersInfo;
                m_text.text = component.m_itemInfo.name;
                m_text.GetComponent<TextToTranslate_ParentLanding>().RefreshDumpKeyAndTranslate();
                m_classroomInfo = component.m_itemInfo;
                // Selectable.Select only makes this the EventSystem's selected object; it does not
                // set isOn, so no change event fires here.
                m_allUsersToggle.Select();

                isAllUsersSet = true;
            }
        }

        void PlayAnimation()
        {
            Animator component = GetComponent<Animator>();

            if (m_isCollapsed)
            {
                component.Play(DROPDOWN_UP_STATE_NAME);
            }
            else
            {
                component.Play(DROPDOWN_DOWN_STATE_NAME);
            }
            
            m_isCollapsed = !m_isCollapsed;
        }

        void SelectItem()
        {
            if(m_toggleGroup != null)
            {
                // Takes the first toggle that is on; if none is on, the label and stored selection
                // keep their previous values but the page is still asked to change to the stored
                // id.
                Toggle toggle = m_toggleGroup.ActiveToggles().FirstOrDefault();
                if(toggle != null)
                {
                    m_text.text = toggle.GetComponent<TeacherLandingDropdownItem>().m_itemInfo.name;
                    m_classroomInfo = toggle.GetComponent<TeacherLandingDropdownItem>().m_itemInfo;
                }
                
                // Each selection flips the animation, so picking an item after OnButtonClicked
                // opened the list plays the closing state.
                PlayAnimation();

                TeacherLandingPage teacherLandingPage = FindObjectOfType<TeacherLandingPage>();
                TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
                // The second argument is true for a selection here and false for the open/close
                // click in OnButtonClicked.
                analytics.SendAnalyticsDropdownClicked(teacherLandingPage.IsLinkedAccount(), true);
                teacherLandingPage.ChangeGroup(m_classroomInfo.id);
            }
        }

        void SetActiveToggleFontColor()
        {
            // Every toggle's first text is reset to the default color before the active one gets
            // the selected color.
            Toggle[] toggles = m_toggleGroup.GetComponentsInChildren<Toggle>();
            foreach (Toggle toggle in toggles)
            {
                toggle.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = m_defaultFontColor;
            }
            Toggle selectedToggle = m_toggleGroup.ActiveToggles().FirstOrDefault();
            selectedToggle.gameObject.GetComponentInChildren<TextMeshProUGUI>().color = m_selectedFontColor;
        }

        void GroupOnValueChanged(bool isOn)
        {
            // onValueChanged fires both for the toggle switching off and for the one switching on;
            // acting only on true handles each selection once.
            if (isOn)
            {
                SetActiveToggleFontColor();
                SelectItem();
            }
        }

        /// <summary>
        /// A click only flips the open/closed animation and reports it; the selection is unchanged.
        /// </summary>
        public override void OnButtonClicked(GameObject sender)
        {   
            PlayAnimation();

            TeacherLandingPage teacherLandingPage = FindObjectOfType<TeacherLandingPage>();
            TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
            analytics.SendAnalyticsDropdownClicked(teacherLandingPage.IsLinkedAccount(), false);
        }
    }
}
