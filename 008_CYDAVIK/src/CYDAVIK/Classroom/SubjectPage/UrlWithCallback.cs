namespace CYDAVIK.Classroom.SubjectPage
{
    /// <summary>
    /// The URL with callback structure.
    /// </summary>
    public struct UrlWithCallback
    {
        public string m_url;
        /// <summary>
        /// Callback to run when the icon at m_url has loaded.
        /// </summary>
        public IconManager.IconLoadedDelegate m_callback;
    }
}
