/*
 * A controller that passes a completion flag straight to its view, whose IsComplete setter swaps
 * the shown icon.
 */
using CYDAVIK.IOC.V1.UI;

namespace CYDAVIK.LearningPath.V2
{
    public class PathIconViewController : LearningPathViewControllerBase<IPathIconView>, IPathIconViewController
    {
        public PathIconViewController( )
        {
        }

        public void SetComplete( bool isComplete )
        {
            View.IsComplete = isComplete;
        }
    }
}
