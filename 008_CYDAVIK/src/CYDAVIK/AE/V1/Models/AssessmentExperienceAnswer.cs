/*
 * Holds one answer option as flat properties; AssessmentPayloadData builds one per entry of the
 * payload's answer map, storing a missing Type as 0.
 */
namespace CYDAVIK.AE.V1.Models
{
    public class AssessmentExperienceAnswer
    {
        public int Id { get; set; }
        public int QuestionId { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string Image { get; set; }
        public string Value { get; set; }
        public int? Type { get; set; }
        public int? Position { get; set; }
    }
}
