namespace CYDAVIK.StudentHomepage.V1
{
    /// <summary>
    /// Holds the member id read at setup; CleanUp sets it back to null.
    /// </summary>
    public class StudentHomepageModel : Interfaces.IStudentHomepageModel
    {
        /// <summary>
        /// Student ID
        /// </summary>
        /// <value>The id.</value>
        public string Id { get; private set; }

        /// <summary>
        /// Populate with the specified student id.
        /// </summary>
        /// <param name="id">Student id.</param>
        public void Populate(string id)
        {
            Id = id;
        }

        public void CleanUp()
        {
            Id = null;
        }
    }
}
