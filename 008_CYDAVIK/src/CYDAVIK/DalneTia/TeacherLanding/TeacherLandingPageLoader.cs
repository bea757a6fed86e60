/*
 * Builds the teacher landing screen. Start requests the full roster; a successful reply is stored
 * and the page prefab is loaded, and once it exists the controller is initialised and the roster
 * becomes avatar buttons and class dropdown items. Each prefab is loaded through BundleStorage
 * with its roster entry passed as sender, so each callback knows what it built. Callbacks find the
 * TeacherLandingPage and hand it the objects to parent, and the page finally receives the payload
 * and the linked-account flag. A failed roster reply is only logged, so nothing is built.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.TeacherLanding
{
    public class TeacherLandingPageLoader : BasePageLoader
    {
        public const string UI_PREFAB_NAME = "Pages/TeacherLandingUI";
        public const string AVATAR_BTN_PREFAB_NAME = "Pages/TeacherLandingUI/TeacherLandingAvatarButton";
        public const string DROPDOWN_ITEM_PREFAB_NAME = "Pages/TeacherLandingUI/TeacherLandingDropdownItem";

        private const string TEACHER_ACCOUNT_TYPE = "teacher";
        private const string STUDENT_ACCOUNT_TYPE = "student";
        private const string TEACHER_ROSTER_ENDPOINT = "teacher_get_full_roster";

        /// <summary>
        /// Stays false when there are no teachers; otherwise set from the teacher count.
        /// </summary>
        private bool m_isLinkedAccount = false;

        TeacherLandingPayload m_payload;

        // Use this for initialization
        void Start()
        {
            // The roster request carries no parameters; OnReceivedData continues the flow.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<TeacherLandingPayload>>(TEACHER_ROSTER_ENDPOINT, new Dictionary<string, string>(), OnReceivedData);
        }

        private void InitTeacherLandingPage()
        {
            //Student
            if (m_payload.m_studentInfo != null)
            {
                // Students are sorted by username before their avatars are requested.
                List<StudentInfo> studentInfoList = m_payload.m_studentInfo.Values.ToList();
                studentInfoList.Sort((x, y) => string.Compare(x.m_username, y.m_username));

                foreach (StudentInfo student in studentInfoList)
                {
                    BundleStorage.instance.GetInstantiatedGameObject(AVATAR_BTN_PREFAB_NAME, OnGetInstantiatedAvatarObject, null, student);
                }
            }
            else
            {
                Debug.Log("No students from get full roster.");
            }

            //Teacher
            if (m_payload.m_teacherInfo != null)
            {
                // Teachers are requested in dictionary order without sorting; one teacher gives a
                // non-linked account, two or more a linked one, which keeps the teacher panel
                // visible.
                foreach (var pair in m_payload.m_teacherInfo)
                {
                    BundleStorage.instance.GetInstantiatedGameObject(AVATAR_BTN_PREFAB_NAME, OnGetInstantiatedAvatarObject, null, pair.Value);
                }
                //Show teacher panel if the account is Linked
                m_isLinkedAccount = m_payload.m_teacherInfo.Count > 1;
            }
            else
            {
                Debug.Log("No teachers from get full roster.");
            }

            // Classroom Info for the Select Class dropdown.
            if (m_payload.m_classroomInfo != null )
            {
                // One dropdown item per classroom; the all-users entry is added separately by the
                // dropdown button.
                foreach (var pair in m_payload.m_classroomInfo)
                {
                    BundleStorage.instance.GetInstantiatedGameObject(DROPDOWN_ITEM_PREFAB_NAME, OnGetInstantiatedDropdownObject, null, pair.Value);
                }
            }
            else
            {
                Debug.Log("No classroom info from get full roster.");
            }

            // Pass the payload to landing page to init remaining componenets
            TeacherLandingPage teacherLandingPage = FindObjectOfType<TeacherLandingPage>();
            // If no page is found by type, the payload is not passed on and the page is never
            // initialised.
            if (teacherLandingPage != null)
                teacherLandingPage.InitTeacherLandingPage(m_payload, m_isLinkedAccount);
        }

        void OnReceivedData(CYDAVIKWebServicesResponse<TeacherLandingPayload> response)
        {
            if (response.m_success)
            {
                // Stored before the UI load so InitTeacherLandingPage can read it when the prefab
                // callback runs.
                m_payload = response.m_payload;
                // The loader itself is passed as sender; OnGetInstantiatedGameObject does not read
                // it.
                BundleStorage.instance.GetInstantiatedGameObject(UI_PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
            }
            else
            {
                Debug.Log(response.m_success + " Payload.");
            }
        }

        void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if(!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + name);
                return;
            }

            // The controller is set up first; InitTeacherLandingPage and the callbacks it starts
            // all locate the page with FindObjectOfType.
            InitControllerOfType<TeacherLandingPage>(obj);
            InitTeacherLandingPage();
        }

        void OnGetInstantiatedAvatarObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + name);
                return;
            }

            bool isTeacher = false;

            // The sender's exact runtime type picks the container: TeacherInfo goes to the teacher
            // container, any other sender to the student one.
            if(info.sender.GetType() == typeof(TeacherInfo))
            {
                isTeacher = true;
            }

            if (info.sender != null)
            {
                TeacherLandingAvatarButton component = obj.GetComponent<TeacherLandingAvatarButton>();

                if(isTeacher)
                {
                    component.InitAvatarButton(info.sender as TeacherInfo);
                }
                else
                {
                    component.InitAvatarButton(info.sender as StudentInfo);
                }

                TeacherLandingPage teacherLandingPage = FindObjectOfType<TeacherLandingPage>();
                if (teacherLandingPage != null)
                    teacherLandingPage.AddUserToContainer(component.gameObject, isTeacher);
                else
                    Debug.Log("Teacher Landing Page component not found.");
            }
            else
            {
                Debug.Log("No information about this user avatar.");
            }
        }

        void OnGetInstantiatedDropdownObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + name);
                return;
            }

            // Only a ClassroomInfo sender produces a dropdown item; any other sender leaves the
            // instantiated object unparented.
            ClassroomInfo classroomInfo = info.sender as ClassroomInfo;
            if (classroomInfo != null)
            {
                TeacherLandingPage teacherLandingPage = FindObjectOfType<TeacherLandingPage>();
                if (teacherLandingPage != null)
                    teacherLandingPage.AddDropdownItemToContainer(obj, classroomInfo);
                else
                    Debug.Log("Teacher Landing Page component not found.");
            }
            else
            {
                Debug.Log("No information about this user avatar.");
            }
        }
    }
}
