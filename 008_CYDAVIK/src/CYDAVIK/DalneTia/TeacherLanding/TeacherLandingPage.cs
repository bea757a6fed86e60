/*
 * Controls the teacher landing screen, which shows roster members as avatar buttons in student and
 * teacher containers plus a class dropdown. The loader passes the roster through
 * InitTeacherLandingPage and parents the objects it builds via AddUserToContainer and
 * AddDropdownItemToContainer. ChangeGroup rebuilds the student container for a classroom id.
 * ChangeUser sends a change request for a student or teacher, and OnUserChanged applies the reply
 * to user data, regenerates the shell and requests navigation. m_instance is set in Awake, while
 * the shown callers locate the page with FindObjectOfType.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Assets.V2;
using CYDAVIK.WebServices.V1;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using DG.Tweening;
using System;
using TMPro;

namespace CYDAVIK.DalneTia.TeacherLanding
{
    public class TeacherLandingPage : BasePage
    {
        /// <summary>
        /// Parents under this page whose buttons get handlers registered in InitTeacherLandingPage.
        /// </summary>
        public const string STUDENT_CONTENT_PARENT_PATH = "Content/UIPanel/Body/StudentContainer/BottomPanel/ScrollView_Student/Viewport/Content";
        public const string TEACHER_CONTENT_PARENT_PATH = "Content/UIPanel/Body/TeacherContainer/BottomPanel/ScrollView_Teacher/Viewport/Content";
        public const string DROPDOWN_CONTENT_PARENT_PATH = "Content/UIPanel/Body";
        public const string SCENE_NAME = "TeacherLanding";

        public const string STUDENT_HOMEPAGE_SCENE_NAME = "StudentHomepageMain";

        /// <summary>
        /// Endpoint names passed to WebServicesWrapper; both replies are handled by OnUserChanged.
        /// </summary>
        public const string TEACHER_CHANGE_ENDPOINT = "teacher_change";
        public const string USER_CHANGE_ENDPOINT = "user_change";

        [SerializeField] GameObject m_teacherContainer;
        [SerializeField] GameObject m_studentContainer;
        [SerializeField] GameObject m_teacherPanel;
        [SerializeField] GameObject m_divider;
        [SerializeField] GameObject m_dropdownContainer;

        [SerializeField] TextMeshProUGUI m_studentTopPanelText;

        /// <summary>
        /// Set from InitTeacherLandingPage's argument; the loader passes true when the roster has
        /// more than one teacher.
        /// </summary>
        bool m_isLinkedAccount;
        TeacherLandingPayload m_payload;
        /// <summary>
        /// Default to the first entry of the payload's id arrays and are replaced by ChangeUser.
        /// </summary>
        StudentInfo m_selectedUser;
        TeacherInfo m_selectedTeacher;
        /// <summary>
        /// Captured at init before any change request is sent, so it holds the account active when
        /// the page opened.
        /// </summary>
        AccountData m_currentMasterAccount;

        /// <summary>
        /// Holds the page that last ran Awake; a later instance overwrites it.
        /// </summary>
        private static TeacherLandingPage m_instance;
        
        public static TeacherLandingPage instance
        {
            get
            {
                return m_instance;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            m_instance = this;
            SceneLoader.instance.AddStackResetScene(SCENE_NAME);
            Transmitter.instance.Send(new ChangeShellPanelSC(true));
        }

        public void InitTeacherLandingPage(TeacherLandingPayload p_payload, bool p_isLinkedAccount)
        {
            m_currentMasterAccount = UserDataManager.instance.GetCurrentUser();

            //Change account back to the teacher's
            if (UserDataManager.instance.GetCurrentUser().m_accountType == "student")
            {
                // The indicator is hidden again in OnUserChanged once the reply arrives.
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                Debug.Log("Changing teacher: " + UserDataManager.instance.GetAccountMasterID());

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                // Builds a two-element JSON string array from the master id and an empty string;
                // e.g. master id 17 gives ["17",""].
                parameters.Add("arguments", "[" + "\"" + UserDataManager.instance.GetAccountMasterID() + "\"" + "," + "\"" + "\"" + "]");
                // The request is sent with a callback and the method does not wait for it; the
                // payload setup below continues right away.
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(TEACHER_CHANGE_ENDPOINT, parameters, OnUserChanged);
            }


            m_payload = p_payload;

            if (m_payload.m_teacherIds != null && m_payload.m_teacherIds.Length > 0)
            {
                // The first id must be a key in m_teacherInfo; the Dictionary indexer throws
                // KeyNotFoundException otherwise. The same holds for students below.
                m_selectedTeacher = m_payload.m_teacherInfo[m_payload.m_teacherIds[0].ToString()];
            }
            else
            {
                Debug.Log("No teachers found in the payload");
            }
            if (m_payload.m_studentIds != null && m_payload.m_studentIds.Length > 0)
            {
                m_selectedUser = m_payload.m_studentInfo[m_payload.m_studentIds[0].ToString()];
            }
            else
            {
                Debug.Log("No students found in the payload");
            }

            m_isLinkedAccount = p_isLinkedAccount;

            // Registers button handlers under the student, teacher and dropdown parents.
            AddHandlerToAndRegisterButtons(STUDENT_CONTENT_PARENT_PATH);
            AddHandlerToAndRegisterButtons(TEACHER_CONTENT_PARENT_PATH);
            AddHandlerToAndRegisterButtons(DROPDOWN_CONTENT_PARENT_PATH);

            // A non-linked account shows only the student side: the teacher panel and divider are
            // hidden and "Step 2:" is removed from the heading.
            if( !m_isLinkedAccount)
            {
                m_teacherPanel.SetActive(false);
                m_studentTopPanelText.text = m_studentTopPanelText.text.Replace("Step 2:", string.Empty);
                m_divider.SetActive(false);
            }

            Track();
        }

        public void AddUserToContainer(GameObject p_obj, bool p_isTeacher = false)
        {
            if (p_isTeacher)
            {
                // worldPositionStays false keeps the prefab's local values so the container
                // positions the avatar.
                p_obj.transform.SetParent(m_teacherContainer.transform, false);
            }
            else
            {
                p_obj.transform.SetParent(m_studentContainer.transform, false);
            }
        }

        public AccountData GetCurrentMasterAccount()
        {
            return m_currentMasterAccount;
        }

        /// <summary>
        /// Attaches or reuses the item component, stores the classroom and shows its name, parents
        /// the item, then hands its Toggle to the dropdown button; the first item handed over also
        /// triggers the all-users setup there.
        /// </summary>
        public void AddDropdownItemToContainer(GameObject p_dropdownItem, ClassroomInfo p_info)
        {
            if( p_dropdownItem.GetComponent<TeacherLandingDropdownItem>() == null)
            {
                p_dropdownItem.AddComponent<TeacherLandingDropdownItem>();
            }
            TeacherLandingDropdownItem teacherLandingDropdownItem = p_dropdownItem.GetComponent<TeacherLandingDropdownItem>();
            teacherLandingDropdownItem.m_itemInfo = p_info;
            teacherLandingDropdownItem.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = p_info.name;

            p_dropdownItem.transform.SetParent(m_dropdownContainer.transform, false);

            TeacherLandingDropdownButton button = FindObjectOfType<TeacherLandingDropdownButton>();
            // With no dropdown button in the scene the item is still parented but never joins the
            // toggle group or gets a listener.
            if(button != null)
            {
                button.InitDropdownItem(p_dropdownItem.GetComponent<UnityEngine.UI.Toggle>());
            }

        }

        public void ChangeGroup(string p_id = "0")
        {
            // Loops by index over the count read first; Unity's Destroy takes effect at the end of
            // the frame, so the children stay in place while the loop runs.
            for (int i = m_studentContainer.transform.childCount, ii = 0; ii < i; ii++)
            {
                Transform transform = m_studentContainer.transform.GetChild(ii);
                Destroy(transform.gameObject);
            }

            // "0" is the all-users id from the dropdown button; it requests every student in the
            // dictionary's enumeration order, without the username sort used for a classroom.
            if (p_id == "0")
            {
                foreach (var pair in m_payload.m_studentInfo)
                {
                    BundleStorage.instance.GetInstantiatedGameObject("Pages/TeacherLandingUI/TeacherLandingAvatarButton", OnGetInstantiatedAvatarObject, null, pair.Value);
                }
            }
            else if (m_payload.m_classroomStudents.ContainsKey(p_id))
            {
                // A classroom id missing from m_classroomStudents leaves the container empty;
                // student ids missing from m_studentInfo are skipped.
                string[] studentId = m_payload.m_classroomStudents[p_id.ToString()];

                List<StudentInfo> studentInfoList = new List<StudentInfo>();
                foreach (string id in studentId)
                {
                    if (m_payload.m_studentInfo.ContainsKey(id.ToString()))
                    {
                        studentInfoList.Add(m_payload.m_studentInfo[id.ToString()]);
                    }
                }

                // Sorted by username, matching the ordering the loader uses for the first student
                // list.
                studentInfoList.Sort((x, y) => string.Compare(x.m_username, y.m_username));

                foreach (StudentInfo student in studentInfoList)
                {
                    // Each avatar comes back through OnGetInstantiatedAvatarObject with the
                    // StudentInfo as sender.
                    BundleStorage.instance.GetInstantiatedGameObject("Pages/TeacherLandingUI/TeacherLandingAvatarButton", OnGetInstantiatedAvatarObject, null, student);
                }
            }
        }

        public void ChangeUser(StudentInfo p_studentInfo)
        {
            // Shown before the null check; OnUserChanged hides it when the reply arrives.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            m_selectedUser = p_studentInfo;
            StudentInfo user = GetSelectedUser();

            if (user == null)
                return;

            Debug.Log("Changing user: " + user.m_username + " - " + user.m_id);

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Same argument format as the teacher switch in InitTeacherLandingPage, carrying the
            // student's id.
            parameters.Add("arguments", "[" + "\"" + user.m_id + "\"" + "," + "\"" + "\"" + "]");
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(USER_CHANGE_ENDPOINT, parameters, OnUserChanged);
        }

        /// <summary>
        /// Teacher overload: the same flow, sent to the teacher change endpoint.
        /// </summary>
        public void ChangeUser(TeacherInfo p_teacherInfo)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            m_selectedTeacher = p_teacherInfo;
            TeacherInfo teacher = GetSelectedTeacher();

            if (teacher == null)
                return;

            Debug.Log("Changing teacher: " + teacher.m_username + " - " + teacher.m_id);

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("arguments", "[" + "\"" + teacher.m_id + "\"" + "," + "\"" + "\"" + "]");
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(TEACHER_CHANGE_ENDPOINT, parameters, OnUserChanged);
        }

        private void Track()
        {
            TeacherLandingAnalytics analytics = new TeacherLandingAnalytics();
            analytics.SendAnalyticsPageView(m_isLinkedAccount);
        }

        public TeacherInfo GetSelectedTeacher()
        {
            return m_selectedTeacher;
        }

        public StudentInfo GetSelectedUser()
        {
            return m_selectedUser;
        }

        public bool IsLinkedAccount()
        {
            return m_isLinkedAccount;
        }

        #region CALLBACK METHODS
        /// <summary>
        /// On success, stores the returned account and user data, sets the destination by account
        /// type, regenerates the shell and requests navigation to the stored go-to location. On
        /// both success and failure it then clears StudentHomepageControl's changing flag when that
        /// instance exists and hides the indicator. Exceptions are caught and logged.
        /// </summary>
        void OnUserChanged(CYDAVIKWebServicesResponse<UserDataModel> p_type)
        {
            try
            {
                if(p_type.m_success)
                {
                    UserDataModel userData = p_type.m_payload;
                    AccountData pUser = p_type.m_payload.m_userInfo;
                    UserDataManager.instance.UpdateActiveUser(pUser);

                    // Any account type other than "teacher" is sent to the student home location.
                    if (pUser.m_accountType.Equals("teacher"))
                    {
                            userData.m_goTo = "LOCATION_CLASS_LOGIN";
                    }
                    else
                    {
                            userData.m_goTo = "LOCATION_STUDENT_HOME";
                    }

                    // m_goTo is written into the model before it is stored and before the
                    // navigation event is sent.
                    UserDataManager.instance.UpdateUserDataModel(userData, null);
                    Shell.Shell.instance.Regenerate();
                    Transmitter.instance.Send(new NavigationEventRequestedSC(UserDataManager.instance.GetUserGoToLocation()));
                }
                else
                {
                    Debug.LogError("Change User fail");
                }
                
                if(StudentHomepageControl.instance != null)
                {
                    StudentHomepageControl.instance.m_changingUser = false;
                }

                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }catch(Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Same logic as the loader's avatar callback, used when ChangeGroup recreates student
        /// avatars; the sender's exact runtime type picks the teacher or student container.
        /// </summary>
        private void OnGetInstantiatedAvatarObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                // Logs and stops if the load failed or returned no object, so nothing is parented.
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + name);
                return;
            }

            bool isTeacher = false;

            if (info.sender.GetType() == typeof(TeacherInfo))
            {
                isTeacher = true;
            }

            if (info.sender != null)
            {
                TeacherLandingAvatarButton component = obj.GetComponent<TeacherLandingAvatarButton>();

                if (isTeacher)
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
        #endregion

    }
}
