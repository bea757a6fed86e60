/*
 * Keyed lesson prize: name, long name, image, store number, type, shop, sound, description and its
 * sound, Sku, and a reference back to its lesson.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface ILessonPrizeInfo : IKeyedPayloadInfo
    {
        string Name { get; }
        string LongName { get; }
        string Image { get; }
        int Store { get; }
        string Type { get; }
        string Shop { get; }
        string Sound { get; }
        string Description { get; }
        string DescriptionSound { get; }
        string Sku { get; }
        ILessonInfo Lesson { get; }
    }
}
