/*
 * Checks how TeacherLandingPayload is read from JSON. A map field sent as an empty array reads as
 * an empty map, an object reads as its entries, null stays null, and an array with items where a
 * map belongs throws.
 */
using CYDAVIK.DalneTia.TeacherLanding;
using Newtonsoft.Json;
using Xunit;

namespace CYDAVIK.Tests.Localization
{
    public class ObjectOrEmptyArrayConverterTests
    {
        [Fact]
        public void EmptyArrayReadsAsEmptyMapAndObjectAsItsEntries()
        {
            // teacher_info is an empty array, classroom_info is an object keyed by classroom id,
            // and student_info is null.
            TeacherLandingPayload payload = JsonConvert.DeserializeObject<TeacherLandingPayload>(
                "{\"teacher_ids\":[],\"teacher_info\":[],"
                + "\"classroom_ids\":[\"7\"],\"classroom_info\":{\"7\":{\"id\":\"7\",\"name\":\"Room 7\"}},"
                + "\"classroom_students\":{\"7\":[\"11\",\"12\"]},\"student_info\":null}");

            Assert.Empty(payload.m_teacherInfo);
            Assert.Equal("Room 7", payload.m_classroomInfo["7"].name);
            Assert.Equal(new[] { "11", "12" }, payload.m_classroomStudents["7"]);
            Assert.Null(payload.m_studentInfo);
        }

        [Fact]
        public void NonEmptyArrayInPlaceOfAMapIsRejected()
        {
            // An array with entries cannot become a map, so deserialization throws
            // JsonSerializationException rather than dropping the entries.
            Assert.Throws<JsonSerializationException>(() =>
                JsonConvert.DeserializeObject<TeacherLandingPayload>("{\"teacher_info\":[{\"id\":\"1\"}]}"));
        }
    }
}
