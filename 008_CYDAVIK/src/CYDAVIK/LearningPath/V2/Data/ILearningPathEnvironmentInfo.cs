/*
 * Keyed environment description: name, short name and name sound path, sound, description,
 * category and its description, avatar style, background sound path, block count and iteration.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface ILearningPathEnvironmentInfo : IKeyedPayloadInfo
    {
        string Name { get; }
        string NameSoundPath { get; }
        string ShortName { get; }
        string Sound { get; }
        string Description { get; }
        string Category { get; }
        string AvatarStyle { get; }
        string BackgroundSoundPath { get; }
        string CategoryDescription { get; }
        int BlockCount { get; }
        int Iteration { get; }
    }
}
