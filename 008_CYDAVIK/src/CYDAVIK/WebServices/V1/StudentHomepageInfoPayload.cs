using System.Collections.Generic;
using CYDAVIK.Classroom.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Fields are filled by Newtonsoft.Json from the keys named in each JsonProperty; a key absent
    /// from the response leaves its field null, so readers must check before use.
    /// </summary>
    public class StudentHomepageInfoPayload : Payload
    {
        /// <summary>
        /// The daily path.
        /// </summary>
        [JsonProperty("path_info")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<PathInfo>))]
        public PathInfo m_pathInfo;

        /// <summary>
        /// The student's teacher.
        /// </summary>
        [JsonProperty("teacher")]
        public string m_teacher;
        
        /// <summary>
        /// The teacher types.
        /// </summary>
        [JsonProperty("teacher_types")] 
        public Dictionary<string, string> m_teacherTypes;

        /// <summary>
        /// The featured game info.
        /// </summary>
        [JsonProperty("featured_info")]
        public StudentHomepageFeaturedInfo m_featuredInfo;
        
        /// <summary>
        /// The things to do info. These are the buttons that lead the student to content.
        /// </summary>
        [JsonProperty("things_to_do_info")]
        public StudentHomepageThingsToDoInfo[] m_thingsToDo;

        /// <summary>
        /// The what's new info.
        /// </summary>
        [JsonProperty("whats_new_info")]
        public StudentHomepageWhatsNewInfo m_whatsNewInfo;

        /// <summary>
        /// The welcome back info.
        /// </summary>
        [JsonProperty("welcome_back_info")]
        public StudentHomepageWelcomeBackInfo m_welcomeBackInfo;

        /// <summary>
        /// Current child object.
        /// </summary>
        [JsonProperty("child_info")]
        public StudentHomepageChildInfo m_child;
        
        /// <summary>
        /// Level Selection Info Child Object.
        /// </summary>
        [JsonProperty("china_learning_path")]
        public StudentHomepageLevelSelectorInfo m_levelSelectorInfo;

        /// <summary>
        /// Just For Me Info
        /// </summary>
        [JsonProperty("just_for_me_info")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<StudentHomepageJustForMeInfo>))]
        public StudentHomepageJustForMeInfo m_justForMeInfo;
    }
}
