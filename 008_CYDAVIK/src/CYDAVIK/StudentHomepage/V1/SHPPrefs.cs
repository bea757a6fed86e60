namespace CYDAVIK.StudentHomepage.V1
{
    using UnityEngine;

    /// <summary>
    /// Per-user student homepage flags kept in PlayerPrefs.
    /// </summary>
    public static class SHPPrefs
    {
        private const string VISITED_KEY = "SHP_Visited_";

        /// <summary>
        /// True until LogVisited has been called for this user.
        /// </summary>
        public static bool GetIsFirstVisit(string userID)
        {
            return PlayerPrefs.GetInt(VISITED_KEY + userID, 0) == 0;
        }

        public static void LogVisited(string userID)
        {
            PlayerPrefs.SetInt(VISITED_KEY + userID, 1);
            PlayerPrefs.Save();
        }
    }
}
