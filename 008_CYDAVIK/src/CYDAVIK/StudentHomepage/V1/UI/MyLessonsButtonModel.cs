namespace CYDAVIK.StudentHomepage.V1.UI
{
    /// <summary>
    /// My lessons button model.
    /// </summary>
    public class MyLessonsButtonModel : CYDAVIK.StudentHomepage.V1.Interfaces.IMyLessonsButtonModel
    {
        /// <summary>
        /// Number of lessons for users.
        /// </summary>
        /// <value>The number of lessons.</value>
        public int NumberOfLessons { get; private set; }

        /// <summary>
        /// The payload must not be null; its count is copied unchanged.
        /// </summary>
        public void Populate(Interfaces.IStudentHomepagePayload payload)
        {
            NumberOfLessons = payload.NumberOfNewLessons;
        }

        /// <summary>
        /// Resets to zero, which ToggleNewLessonsIcon treats as no new lessons.
        /// </summary>
        public void CleanUp()
        {
            NumberOfLessons = 0;
        }
    }
}
