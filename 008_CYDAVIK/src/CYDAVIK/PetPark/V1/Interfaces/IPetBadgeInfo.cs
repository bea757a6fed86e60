/*
 * A pet's current badge level and activity count, duplicable through Copy.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    public interface IPetBadgeInfo
    {
        string Level { get; }
        int ActivityCount { get; }
        IPetBadgeInfo Copy();
    }
}
