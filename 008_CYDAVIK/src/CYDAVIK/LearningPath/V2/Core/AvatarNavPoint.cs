/*
 * One stop on the avatar's path. It is either a path dot, whose world position is copied when the
 * point is built, or a bare position that counts as an endpoint and has no dot.
 */
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Core
{
    public class AvatarNavPoint
    {

        public AvatarNavPoint(IPathDotViewController dot)
        {
            PathDot = dot;
            WorldPosition = dot.WorldPosition;
            IsEndpoint = false;
        }

        public AvatarNavPoint(Vector3 position)
        {
            WorldPosition = position;
            IsEndpoint = true;
        }

        public bool IsEndpoint { get; private set; }
        public Vector3 WorldPosition { get; private set; }
        public IPathDotViewController PathDot { get; private set; }
    }
}
