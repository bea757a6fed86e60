using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.UI
{
	/// <summary>
	/// Puzzle preview.
	/// </summary>
	public class PuzzlePreview
	{
		public Texture2D previewTexture;

		/// <summary>
		/// Create the specified image.
		/// </summary>
		/// <param name="image">Image.</param>
		public static Texture2D Create(Image image)
		{
			return null;
		}
	}
}
