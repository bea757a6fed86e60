/*
 * Holds one question as flat properties; AssessmentPayloadData builds one per entry of the
 * payload's question map, with AnswerIDs taken straight from it.
 */
namespace CYDAVIK.AE.V1.Models
{
    public class AssessmentExperienceQuestion
    {
        public int Id { get; set; }
        public int ScreenId { get; set; }
        public string Name { get; set; }
        public string Prefab { get; set; }
        public string Image { get; set; }
        public string Text { get; set; }
        public int[] AnswerIDs { get; set; }
        public int? Position { get; set; }
        public int? Validation { get; set; }
    }
}
