/*
 * Level id, display name and audio string for one badge level.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    public interface IBadgeLevelInfo
    {
        string Level { get; }
        string LevelDisplayName { get; }
        string Audio { get; }
    }
}
