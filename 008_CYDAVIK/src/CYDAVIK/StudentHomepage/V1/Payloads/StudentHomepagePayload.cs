/*
 * Result of the new-lesson count request: Json.NET builds it through this constructor, mapping the
 * JSON field new_lesson_count to NumberOfNewLessons.
 */
namespace CYDAVIK.StudentHomepage.V1.Payloads
{
    using Newtonsoft.Json;

    /// <summary>
    /// Student homepage payload.
    /// </summary>
    public class StudentHomepagePayload : Interfaces.IStudentHomepagePayload
    {
        [JsonConstructor]
        public StudentHomepagePayload([JsonProperty("new_lesson_count")] int numberOfNewLessons)
        {
            NumberOfNewLessons = numberOfNewLessons;
        }

        public int NumberOfNewLessons { get; private set; }
    }
}
