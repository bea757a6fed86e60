using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Synapse.V1.Classroom;
using UnityEngine;

namespace CYDAVIK.Classroom.V1
{
    /// <summary>
    /// Holds which subject page to open (its key and JSON parameters) and, per subject page, the
    /// session data to restore. The values are static, so they survive scene loads; the component
    /// (found with FindObjectOfType) also takes SetSubjectPageIdAndParamsSC.
    /// </summary>
    public class SessionManager : MonoBehaviour
    {
        /// <summary>
        /// Navigation parameter names under which the key and parameters travel to SubjectPageMain.
        /// </summary>
        private const string SUBJECT_PAGE_KEY = "SUBJECT_PAGE_KEY";
        private const string SUBJECT_PAGE_JSON_PARAMS = "SUBJECT_PAGE_JSON_PARAMS";

        private static string s_subjectPageKey;
        private static string s_subjectPageParams;
        private static readonly Dictionary<string, SessionData> s_sessionData = new Dictionary<string, SessionData>();

        public static void SetSubjectPageIdAndParams(string id, string jsonParams)
        {
            s_subjectPageKey = id;
            s_subjectPageParams = jsonParams;
        }

        /// <summary>
        /// Forgets every saved subject page session; the page key and parameters stay.
        /// </summary>
        public static void ClearSessionData()
        {
            s_sessionData.Clear();
        }

        private void Awake()
        {
            Transmitter.instance.AddListener<SetSubjectPageIdAndParamsSC>(HandleSC);
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<SetSubjectPageIdAndParamsSC>(HandleSC);
        }

        private void HandleSC(SetSubjectPageIdAndParamsSC command)
        {
            SetSubjectPageIdAndParams(command.m_id, command.m_params);
        }

        public string GetSubjectPageKey()
        {
            return s_subjectPageKey;
        }

        public string GetSubjectPageParams()
        {
            return s_subjectPageParams;
        }

        public void SetSubjectPageKey(string key)
        {
            s_subjectPageKey = key;
        }

        public void SetSubjectPageParams(string jsonParams)
        {
            s_subjectPageParams = jsonParams;
        }

        public string GetSubjectPageKeyStringName()
        {
            return SUBJECT_PAGE_KEY;
        }

        public string GetSubjectPageParamsStringName()
        {
            return SUBJECT_PAGE_JSON_PARAMS;
        }

        /// <summary>
        /// Saved data is marked to be restored when the page is built again.
        /// </summary>
        public void UpdateSessionData(SessionData data, string navigationId)
        {
            data.UpdateSession = true;
            s_sessionData[navigationId ?? string.Empty] = data;
        }

        /// <summary>
        /// Null when nothing was saved for this subject page.
        /// </summary>
        public SessionData LoadSessionData(string navigationId)
        {
            SessionData data;
            s_sessionData.TryGetValue(navigationId ?? string.Empty, out data);
            return data;
        }
    }
}
