/*
 * Texture, atlas, skeleton and type strings for a pet animation, with Copy to duplicate them.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
	public interface IAnimationInfo
    {
        string Texture { get; }
        string Atlas { get; }
        string Skeleton { get; }
        string Type { get; }

        IAnimationInfo Copy();
    }
}
