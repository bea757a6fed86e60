namespace CYDAVIK.Classroom.V1
{
    /// <summary>
    /// What a subject page remembers while the child visits an activity: the selected category
    /// and subcategory and the scroll position. UpdateSession says whether it is to be restored.
    /// </summary>
    public class SessionData
    {
        public string SelectedCategory;
        public string SelectedSubcategory;
        public float ActivityVerticalNormalizedPosition = 1f;
        /// <summary>
        /// UTC ticks of the moment it was saved.
        /// </summary>
        public long CurrentTime;
        public bool UpdateSession;
    }
}
