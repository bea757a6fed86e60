/*
 * Keyed subject with name, short name, image, sounds and its facts.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface ISubjectInfo : IKeyedPayloadInfo
    {
        string Name { get; }
        string ShortName { get; }
        string Image { get; }
        string Sound { get; }
        string ShortSound { get; }
        IFactInfo[] Facts { get; }
    }
}
