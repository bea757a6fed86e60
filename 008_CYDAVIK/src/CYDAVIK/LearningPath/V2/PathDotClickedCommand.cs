/*
 * A command carrying the clicked dot's controller. The constructor sets it once, and it is
 * read-only afterwards.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2
{
	public class PathDotClickedCommand : ICommand
	{
		public IPathDotViewController PathDot { get; private set; }

		public PathDotClickedCommand( IPathDotViewController pathDot )
		{
			PathDot = pathDot;
		}
	}
}
