/*
 * JSON model of the roster reply, read by the loader and the page. The id arrays list keys; the
 * info dictionaries map string ids to records, and classroom_students maps a classroom id to its
 * student ids. Every dictionary field is read through ObjectOrEmptyArrayConverter. The page takes
 * its default teacher and student from the first entry of the id arrays and looks them up in the
 * matching info dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.TeacherLanding
{
    public class TeacherLandingPayload
    {
        [JsonProperty("teacher_ids")]
        public string[] m_teacherIds;

        [JsonProperty("teacher_info"), JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<string, TeacherInfo>>))]
        public Dictionary<string, TeacherInfo> m_teacherInfo;

        [JsonProperty("classroom_ids")]
        public string[] m_classroomIds;

        [JsonProperty("classroom_info"), JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<string, ClassroomInfo>>))]
        public Dictionary<string, ClassroomInfo> m_classroomInfo;

        [JsonProperty("classroom_students"), JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<string, string[]>>))]
        public Dictionary<string, string[]> m_classroomStudents;

        [JsonProperty("student_ids")]
        public string[] m_studentIds;

        [JsonProperty("student_info"), JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<string, StudentInfo>>))]
        public Dictionary<string, StudentInfo> m_studentInfo;
    }
}
