/*
 * Dispatched when the avatar comes to rest on a path dot; carries that dot for handlers.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2.Core
{
    public class AvatarArrivedAtDotCommand : ICommand
    {
        public AvatarArrivedAtDotCommand(IPathDotViewController pathDot)
        {
            PathDot = pathDot;
        }

        public IPathDotViewController PathDot { get; private set; }
    }
}
