using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.TeacherLanding
{
    /// <summary>
    /// Class for classroom infomation
    /// </summary>
    public class ClassroomInfo
    {
        /// <summary>
        /// Id of the classroom
        /// </summary>
        [JsonProperty("id")]
        public string id;

        /// <summary>
        /// Name of the classbroom
        /// </summary>
        [JsonProperty("name")]
        public string name;
    }
}
