/*
 * Builds an avatar under a parent GameObject from a sprite sheet and an environment.
 */
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Core
{
    public interface ILearningPathAvatarBuilder
    {
        ILearningPathAvatar BuildAvatar(GameObject parent, string spriteSheet, string environment);
    }
}
