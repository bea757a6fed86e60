/*
 * Read-only activity data keyed by Id: type, name, URL, icon, description, sound, icon text,
 * image, and the path and lesson ids it belongs to.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface IActivityInfo : IKeyedPayloadInfo
    {
        string Type { get; }
        string Name { get; }
        string Url { get; }
        string Icon { get; }
        string Description { get; }
        /// <summary>
        /// FlashOnly is an int, not a bool.
        /// </summary>
        int FlashOnly { get; }
        string Sound { get; }
        string IconText { get; }
        string Image { get; }
        int PathId { get; }
        int LessonId { get; }
    }
}
