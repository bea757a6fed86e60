/*
 * Declares an empty Unity component with no fields or methods of its own.
 */
namespace CYDAVIK.Puzzles.V1.UI
{
	public class JigsawPiecePreview : UnityEngine.MonoBehaviour
	{
	}
}
