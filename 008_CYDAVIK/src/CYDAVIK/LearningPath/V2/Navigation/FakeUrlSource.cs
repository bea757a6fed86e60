using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Navigation
{
	public class FakeUrlSource
	{
		/// <summary>
		/// Temporary dot test source that bypasses the actual url usage.
		/// </summary>
		public static readonly string turtlePuzzleUrl = "html5/puzzles/jigsaw?cid=4513";
		public static readonly string[] dotNavigationUrls = new string[]
		{
			"html5/abc/basics/example?cid=5066",
			"html5/bookplayer?cid=8370",
			"html5/puzzles/cutout?cid=14519",
			"html5/abc/musicplayer?cid=12430",
			"html5/puzzles/jigsaw?cid=14521",
			"html5/abc/musicplayer?cid=6122",
			"html5/color/coloring?cid=5848",
			"html5/gdf?letter=Aa&cid=6745",
		};

		/// <summary>
		/// Returns the url for the dot index, or the turtle puzzle url past the end of the list.
		/// </summary>
		public string GetUrlByDotIndex(int dotIndex)
		{
			// Any index from the list length upward returns the turtle puzzle URL. A negative
			// index is not checked and throws on the array access.
			if (dotIndex < dotNavigationUrls.Length)
			{
				return dotNavigationUrls[dotIndex];
			}

			return turtlePuzzleUrl;
		}
	}
}
