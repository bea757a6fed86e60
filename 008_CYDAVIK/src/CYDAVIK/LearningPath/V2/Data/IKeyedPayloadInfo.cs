/*
 * Base for payload infos identified by an integer Id.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface IKeyedPayloadInfo
    {
        int Id { get; }
    }
}
