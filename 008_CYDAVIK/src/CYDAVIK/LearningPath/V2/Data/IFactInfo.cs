/*
 * Keyed fact with title, text, image and sound, its subject, and a writable HasPlayed flag.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface IFactInfo : IKeyedPayloadInfo
    {
        string Title { get; }
        string Fact { get; }
        string Image { get; }
        string Sound { get; }
        bool HasPlayed { get; set; }
        ISubjectInfo Subject { get; }
    }
}
