/*
 * Default, front and back image strings for an interaction cursor.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    public interface IInteractionCursorData
    {
        string DefaultImage { get; }
        string FrontImage { get; }
        string BackImage { get; }
    }
}
